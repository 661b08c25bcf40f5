/*
 * Ties ShuffledTextGenerator to the MySQL char, varchar and text column types and names
 * MySqlShuffledTextGeneratorOptions as its options type; generation is inherited unchanged.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration;
using Devart.DbForge.DataGeneration.MySql.Options;

namespace Devart.DbForge.DataGeneration.Generators.MySql
{
    /// <summary>
    /// Any table and column name matches, at the lower Priority 0.
    /// </summary>
    [Guid("e6debabb-3f68-40f0-b3e9-8a49a5665659")]
    [DgMatchPattern(Table = ".*", Column = ".*", Priority = 0)]
    [DgOptionsType(typeof(MySqlShuffledTextGeneratorOptions))]
    [DgGeneratedType("char")]
    [DgGeneratedType("varchar")]
    [DgGeneratedType("tinytext")]
    [DgGeneratedType("text")]
    [DgGeneratedType("mediumtext")]
    [DgGeneratedType("longtext")]
    public class MySqlShuffledTextGenerator : ShuffledTextGenerator
    {
        public MySqlShuffledTextGenerator(Interfaces.IGeneratorOptions options)
            : base(options)
        {
        }
    }
}
