/*
 * Registers the shared regular expression generator for the nine MySQL spatial type names listed
 * below. It matches any table and column at priority 0 and declares MySQL-specific regular
 * expression options as its options type.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration.Generators;
using Devart.DbForge.DataGeneration.Interfaces;
using Devart.DbForge.DataGeneration.MySql.Options;

namespace Devart.DbForge.DataGeneration.MySql.Generators.Base;

[DgMatchPattern(Table = ".*", Column = ".*", Priority = 0)]
[DgGeneratedType("geometry")]
[DgGeneratedType("geometrycollection")]
[DgGeneratedType("multilinestring")]
[DgGeneratedType("linestring")]
[DgGeneratedType("geomcollection")]
[DgGeneratedType("point")]
[DgGeneratedType("multipolygon")]
[DgGeneratedType("multipoint")]
[DgGeneratedType("polygon")]
[DgOptionsType(typeof(MySqlGeometryRegularExpressionGeneratorOptions))]
[Guid("010d683c-73a7-4c26-9352-e6c9e9943901")]
public class MySqlGeometryRegularExpressionGenerator : RegularExpressionGenerator
{
    /// <summary>
    /// Adds no behaviour of its own, so every value comes from the base class.
    /// </summary>
    public MySqlGeometryRegularExpressionGenerator(IGeneratorOptions options)
        : base(options)
    {
    }
}
