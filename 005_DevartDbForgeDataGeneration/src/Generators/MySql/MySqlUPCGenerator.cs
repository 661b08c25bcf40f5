/*
 * Makes UPCGenerator available in the MySql namespace under its own fixed Guid; the constructor
 * passes options to the base unchanged.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration;
using Devart.DbForge.DataGeneration.Options;

namespace Devart.DbForge.DataGeneration.Generators.MySql
{
    [Guid("eae8bfd0-c8fe-40e1-9169-ac7aa4cb06de")]
    public class MySqlUPCGenerator : UPCGenerator
    {
        public MySqlUPCGenerator(Interfaces.IGeneratorOptions options)
            : base(options)
        {
        }
    }
}
