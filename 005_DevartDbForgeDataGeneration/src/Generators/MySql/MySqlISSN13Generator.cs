/*
 * Makes ISSN13Generator available in the MySql namespace under its own fixed Guid; the constructor
 * passes options to the base unchanged.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration;
using Devart.DbForge.DataGeneration.Options;

namespace Devart.DbForge.DataGeneration.Generators.MySql
{
    [Guid("b5d86ae9-d7bc-4d64-8d6d-ae4f35f22b51")]
    public class MySqlISSN13Generator : ISSN13Generator
    {
        public MySqlISSN13Generator(Interfaces.IGeneratorOptions options)
            : base(options)
        {
        }
    }
}
