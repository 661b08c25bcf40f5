/*
 * Lets TextFileGenerator fill MySQL char, varchar and text columns, naming
 * MySqlTextFileGeneratorOptions for configuration.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration;
using Devart.DbForge.DataGeneration.Options;
using Devart.DbForge.DataGeneration.MySql.Options;

namespace Devart.DbForge.DataGeneration.Generators.MySql
{
    [Guid("bcb7cead-59bd-4b61-9453-48309952c836")]
    [DgMatchPattern(Table = ".*", Column = ".*", Priority = 0)]
    [DgOptionsType(typeof(MySqlTextFileGeneratorOptions))]

    [DgGeneratedType("char")]
    [DgGeneratedType("varchar")]
    [DgGeneratedType("tinytext")]
    [DgGeneratedType("text")]
    [DgGeneratedType("mediumtext")]
    [DgGeneratedType("longtext")]
    public class MySqlTextFileGenerator : TextFileGenerator
    {
        /// <summary>
        /// Takes TextFileGeneratorOptions rather than the interface, so the instance must be that
        /// type or derived from it.
        /// </summary>
        public MySqlTextFileGenerator(TextFileGeneratorOptions options)
            : base(options)
        {

        }
    }
}
