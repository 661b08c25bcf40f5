/*
 * Reuses TableValuesGenerator for MySQL columns and names MySqlDatabaseTableValuesGeneratorOptions
 * as its options type. Its type list is among the widest here, covering UUID, INET6, spatial and
 * JSON types, timestamp, year, bit, enum and set, every numeric and date-time type, binary and
 * blob types and all character and text types. All generation behaviour comes from the base.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration;
using Devart.DbForge.DataGeneration.Options;
using Devart.DbForge.DataGeneration.MySql.Options;

namespace Devart.DbForge.DataGeneration.Generators.MySql
{
    // Matches any table and column name at Priority 0; blank lines only group the attributes
    // visually.
    [Guid("6edf21e1-25cc-44bc-99a0-ddb4e697a2e7")]
    [DgOptionsType(typeof(MySqlDatabaseTableValuesGeneratorOptions))]
    [DgMatchPattern(Table = ".*", Column = ".*", Priority = 0)]

    [DgGeneratedType("UUID")]
    [DgGeneratedType("INET6")]
    [DgGeneratedType("geometry")]
    [DgGeneratedType("geometrycollection")]
    [DgGeneratedType("linestring")]
    [DgGeneratedType("multilinestring")]
    [DgGeneratedType("multipoint")]
    [DgGeneratedType("multipolygon")]
    [DgGeneratedType("point")]
    [DgGeneratedType("polygon")]
    [DgGeneratedType("geomcollection")]
    [DgGeneratedType("json")]

    [DgGeneratedType("timestamp")]
    [DgGeneratedType("year")]
    [DgGeneratedType("blob")]
    [DgGeneratedType("bit")]
    [DgGeneratedType("enum")]
    [DgGeneratedType("set")]

    [DgGeneratedType("udouble")]
    [DgGeneratedType("ubigint")]
    [DgGeneratedType("double")]
    [DgGeneratedType("udecimal")]
    [DgGeneratedType("uint")]
    [DgGeneratedType("utinyint")]
    [DgGeneratedType("ufloat")]
    [DgGeneratedType("umediumint")]
    [DgGeneratedType("usmallint")]
    [DgGeneratedType("bool")]
    [DgGeneratedType("bigint")]
    [DgGeneratedType("date")]
    [DgGeneratedType("datetime")]
    [DgGeneratedType("decimal")]
    [DgGeneratedType("tinyint")]
    [DgGeneratedType("smallint")]
    [DgGeneratedType("mediumint")]
    [DgGeneratedType("int")]
    [DgGeneratedType("binary")]
    [DgGeneratedType("longblob")]
    [DgGeneratedType("mediumblob")]
    [DgGeneratedType("tinyblob")]
    [DgGeneratedType("varbinary")]
    [DgGeneratedType("char")]
    [DgGeneratedType("longtext")]
    [DgGeneratedType("mediumtext")]
    [DgGeneratedType("text")]
    [DgGeneratedType("tinytext")]
    [DgGeneratedType("time")]
    [DgGeneratedType("float")]
    [DgGeneratedType("varchar")]

    public class MySqlTableValuesGenerator : TableValuesGenerator
    {
        // The constructor accepts DatabaseTableValuesGeneratorOptions while DgOptionsType names
        // MySqlDatabaseTableValuesGeneratorOptions, so the options passed must be a
        // DatabaseTableValuesGeneratorOptions or a type derived from it.
        public MySqlTableValuesGenerator(DatabaseTableValuesGeneratorOptions options)
            : base(options)
        {

        }
    }
}
