/*
 * Offers the shared Python generator for almost every MySQL column type: signed and unsigned
 * integers, bit and bool, character and text types, floating and decimal numbers, date and time
 * types, blobs and binaries, json, set, enum, UUID, INET6 and the spatial types. It matches any
 * table and column at priority 0 and declares MySQL-specific Python options, and the class adds
 * nothing beyond the base generator.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration.Generators;
using Devart.DbForge.DataGeneration.Interfaces;
using Devart.DbForge.DataGeneration.MySql.Options;

namespace Devart.DbForge.DataGeneration.MySql.Generators.Base;

// The priority 0 here differs from the priority 1 declared by the MultiPoint, Polygon and SET
// generators, which also claim the multipoint, polygon and set types.
[DgMatchPattern(Table = ".*", Column = ".*", Priority = 0)]
[DgGeneratedType("bit")]
[DgGeneratedType("bool")]
[DgGeneratedType("int")]
[DgGeneratedType("tinyint")]
[DgGeneratedType("smallint")]
[DgGeneratedType("mediumint")]
[DgGeneratedType("umediumint")]
[DgGeneratedType("uint")]
[DgGeneratedType("UUID")]
[DgGeneratedType("utinyint")]
[DgGeneratedType("usmallint")]
[DgGeneratedType("ubigint")]
[DgGeneratedType("bigint")]
[DgGeneratedType("char")]
[DgGeneratedType("varchar")]
[DgGeneratedType("text")]
[DgGeneratedType("tinytext")]
[DgGeneratedType("longtext")]
[DgGeneratedType("mediumtext")]
[DgGeneratedType("float")]
[DgGeneratedType("ufloat")]
[DgGeneratedType("double")]
[DgGeneratedType("udecimal")]
[DgGeneratedType("decimal")]
[DgGeneratedType("time")]
[DgGeneratedType("date")]
[DgGeneratedType("datetime")]
[DgGeneratedType("year")]
[DgGeneratedType("timestamp")]
[DgGeneratedType("tinyblob")]
[DgGeneratedType("mediumblob")]
[DgGeneratedType("blob")]
[DgGeneratedType("longblob")]
[DgGeneratedType("json")]
[DgGeneratedType("set")]
[DgGeneratedType("enum")]
[DgGeneratedType("varbinary")]
[DgGeneratedType("binary")]
[DgGeneratedType("INET6")]
[DgGeneratedType("geometry")]
[DgGeneratedType("geometrycollection")]
[DgGeneratedType("multilinestring")]
[DgGeneratedType("linestring")]
[DgGeneratedType("geomcollection")]
[DgGeneratedType("point")]
[DgGeneratedType("multipolygon")]
[DgGeneratedType("multipoint")]
[DgGeneratedType("polygon")]
[DgOptionsType(typeof(MySqlPythonGeneratorOptions))]
[Guid("3e8961c5-e59a-45a6-b8ec-6875d3a1ba62")]
public class MySqlPythonGenerator : PythonGenerator
{
    public MySqlPythonGenerator(IGeneratorOptions options)
        : base(options)
    {
    }
}
