/*
 * Declares which MySQL column types QueryValuesGenerator may fill, from spatial, INET6, JSON and
 * UUID types through enum, set, binary, blob and timestamp to every numeric, date-time, character
 * and text type. It also names QueryValuesGeneratorOptions as its options type. No behaviour is
 * added; the class only carries these attributes and a forwarding constructor.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration;
using Devart.DbForge.DataGeneration.Options;

namespace Devart.DbForge.DataGeneration.Generators.MySql
{
    // Matches any table and column name at Priority 0; the blank lines in the DgGeneratedType list
    // below only group the entries visually and change nothing.
    [Guid("1b758e37-2ebc-4ce5-b792-5751d29c0e76")]
    [DgOptionsType(typeof(QueryValuesGeneratorOptions))]
    [DgMatchPattern(Table = ".*", Column = ".*", Priority = 0)]

    [DgGeneratedType("geometry")]
    [DgGeneratedType("geometrycollection")]
    [DgGeneratedType("linestring")]
    [DgGeneratedType("multilinestring")]
    [DgGeneratedType("multipoint")]
    [DgGeneratedType("multipolygon")]
    [DgGeneratedType("point")]
    [DgGeneratedType("polygon")]  
    [DgGeneratedType("INET6")]
    [DgGeneratedType("geomcollection")]
    [DgGeneratedType("json")]  
    [DgGeneratedType("UUID")]      

    [DgGeneratedType("enum")]
    [DgGeneratedType("set")]
    [DgGeneratedType("blob")]
    [DgGeneratedType("tinyblob")]
    [DgGeneratedType("mediumblob")]
    [DgGeneratedType("longblob")]
    [DgGeneratedType("binary")]
    [DgGeneratedType("varbinary")]
    [DgGeneratedType("timestamp")]
    [DgGeneratedType("year")]      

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
    [DgGeneratedType("decimal")]
    [DgGeneratedType("smallint")]
    [DgGeneratedType("tinyint")]
    [DgGeneratedType("int")]
    [DgGeneratedType("mediumint")]
    [DgGeneratedType("float")]
    [DgGeneratedType("bit")]
    [DgGeneratedType("time")]
    [DgGeneratedType("date")]
    [DgGeneratedType("datetime")]
    [DgGeneratedType("char")]
    [DgGeneratedType("varchar")]
    [DgGeneratedType("tinytext")]
    [DgGeneratedType("text")]
    [DgGeneratedType("mediumtext")]
    [DgGeneratedType("longtext")]
    public class MySqlQueryValuesGenerator : QueryValuesGenerator
    {
        // Unlike most constructors in this folder, it takes QueryValuesGeneratorOptions rather
        // than IGeneratorOptions, so the instance passed must be that type or derived from it;
        // DgOptionsType names the same type.
        public MySqlQueryValuesGenerator(QueryValuesGeneratorOptions options)
            : base(options)
        {

        }
    }
}
