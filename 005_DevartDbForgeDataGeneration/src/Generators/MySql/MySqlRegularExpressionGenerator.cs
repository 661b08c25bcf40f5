/*
 * Registers RegularExpressionGenerator for MySQL numeric, bit, binary and blob, date and time,
 * UUID, enum and set columns, configured through MySqlRegularExpressionGeneratorOptions. Char,
 * varchar and the text types are absent from its list, although the text generators in this folder
 * declare them.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration;
using Devart.DbForge.DataGeneration.MySql.Options;

namespace Devart.DbForge.DataGeneration.Generators.MySql
{
    /// <summary>
    /// The .* patterns match every table and column name at Priority 0; the entries below include
    /// the unsigned forms such as ubigint and utinyint.
    /// </summary>
    [Guid("920e5403-2509-4930-a278-64d68ee621c4")]
    [DgMatchPattern(Table = ".*", Column = ".*", Priority = 0)]
    [DgOptionsType(typeof(MySqlRegularExpressionGeneratorOptions))]
    [DgGeneratedType("decimal")]
    [DgGeneratedType("udouble")]
    [DgGeneratedType("double")]
    [DgGeneratedType("udecimal")]
    [DgGeneratedType("uint")]
    [DgGeneratedType("utinyint")]
    [DgGeneratedType("ufloat")]
    [DgGeneratedType("umediumint")]
    [DgGeneratedType("usmallint")]
    [DgGeneratedType("float")]
    [DgGeneratedType("bool")]
    [DgGeneratedType("bigint")]
    [DgGeneratedType("ubigint")]
    [DgGeneratedType("smallint")]
    [DgGeneratedType("tinyint")]
    [DgGeneratedType("int")]
    [DgGeneratedType("mediumint")]
    [DgGeneratedType("binary")]
    [DgGeneratedType("varbinary")]
    [DgGeneratedType("datetime")]
    [DgGeneratedType("date")]
    [DgGeneratedType("longblob")]
    [DgGeneratedType("time")]
    [DgGeneratedType("tinyblob")]
    [DgGeneratedType("mediumblob")]
    [DgGeneratedType("timestamp")]
    [DgGeneratedType("year")]
    [DgGeneratedType("blob")]
    [DgGeneratedType("bit")]
    [DgGeneratedType("UUID")]    
    [DgGeneratedType("enum")]
    [DgGeneratedType("set")]
    public class MySqlRegularExpressionGenerator : RegularExpressionGenerator
    {
        /// <summary>
        /// Options go straight to RegularExpressionGenerator; this class adds no behaviour.
        /// </summary>
        public MySqlRegularExpressionGenerator(Interfaces.IGeneratorOptions options)
            : base(options)
        {
        }
    }
}
