/*
 * Makes SEDOLGenerator available in the MySql namespace under its own fixed Guid; the constructor
 * passes options to the base unchanged.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration;
using Devart.DbForge.DataGeneration.Options;

namespace Devart.DbForge.DataGeneration.Generators.MySql
{
    [Guid("c0d7dbd0-0537-4425-9980-e29198075f95")]
    public class MySqlSEDOLGenerator : SEDOLGenerator
    {
        public MySqlSEDOLGenerator(Interfaces.IGeneratorOptions options)
            : base(options)
        {
        }
    }
}
