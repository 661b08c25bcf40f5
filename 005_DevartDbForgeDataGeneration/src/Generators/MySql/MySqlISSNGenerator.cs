/*
 * Makes ISSNGenerator available in the MySql namespace under its own fixed Guid; the constructor
 * passes options to the base unchanged.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration;
using Devart.DbForge.DataGeneration.Options;

namespace Devart.DbForge.DataGeneration.Generators.MySql
{
    [Guid("3f3f7d52-bc9d-4e77-b8df-06de2dcd2ca5")]
    public class MySqlISSNGenerator : ISSNGenerator
    {
        public MySqlISSNGenerator(Interfaces.IGeneratorOptions options)
            : base(options)
        {
        }
    }
}
