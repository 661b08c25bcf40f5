/*
 * Makes ISMNGenerator available in the MySql namespace under its own fixed Guid; the constructor
 * passes options to the base unchanged.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration;
using Devart.DbForge.DataGeneration.Options;

namespace Devart.DbForge.DataGeneration.Generators.MySql
{
    [Guid("b1f9ceca-af45-4970-a94a-b8293b3ada0e")]
    public class MySqlISMNGenerator : ISMNGenerator
    {
        public MySqlISMNGenerator(Interfaces.IGeneratorOptions options)
            : base(options)
        {
        }
    }
}
