/*
 * Ties LoremIpsumGenerator to the six MySQL character and text column types and names
 * MySqlLoremIpsumGeneratorOptions as its options type, while all generation logic stays in the
 * base.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration;
using Devart.DbForge.DataGeneration.MySql.Options;

namespace Devart.DbForge.DataGeneration.Generators.MySql
{
    /// <summary>
    /// The .* patterns match every table and column name, and Priority 0 is the lower of the two
    /// priorities used in this folder.
    /// </summary>
    [Guid("e8dfa683-6867-4baf-9598-46dd9f8275b3")]
    [DgMatchPattern(Table = ".*", Column = ".*", Priority = 0)]
    [DgOptionsType(typeof(MySqlLoremIpsumGeneratorOptions))]
    [DgGeneratedType("char")]
    [DgGeneratedType("varchar")]
    [DgGeneratedType("tinytext")]
    [DgGeneratedType("text")]
    [DgGeneratedType("mediumtext")]
    [DgGeneratedType("longtext")]
    public class MySqlLoremIpsumGenerator : LoremIpsumGenerator
    {
        public MySqlLoremIpsumGenerator(Interfaces.IGeneratorOptions options)
            : base(options)
        {
        }
    }
}
