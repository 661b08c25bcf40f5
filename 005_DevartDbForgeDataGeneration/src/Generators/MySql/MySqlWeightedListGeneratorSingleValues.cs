/*
 * Registers a MySQL weighted-list generator whose list entries are single values. Its options live
 * in MySqlWeightedListGeneratorSingleValuesOptions, and it is edited in WeightedListView through
 * MySqlWeightedListViewModel. It matches any table and column at priority 0 and adds no behaviour
 * beyond WeightedListGeneratorSingleValues, passing its options straight to it.
 */
using System;
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration.Generators;
using Devart.DbForge.DataGeneration.Interfaces;
using Devart.DbForge.DataGeneration.MySql;
using Devart.DbForge.DataGeneration.MySql.Options;
using Devart.DbForge.DataGeneration.Options;
using Devart.DbForge.DataGeneration.Views;

namespace Devart.DbForge.DataGeneration.Generators.MySql
{
  // Its type set holds every type the regex-values generator lists, plus bool, bit, year,
  // timestamp, numeric, unumeric, UUID and INET6. It also takes the spatial types: geometry,
  // point, linestring, polygon and their multi and collection forms. Attribute order carries no
  // meaning for reflection; only the set of DgGeneratedType entries differs between the two
  // variants.
  [DgOptionView(typeof(WeightedListView), ViewModelType = typeof(MySqlWeightedListViewModel))]
  [DgMatchPattern(Table = ".*", Column = ".*", Priority = 0)]
  [DgGeneratedType("tinyint")]
  [DgGeneratedType("float")]
  [DgGeneratedType("UUID")]
  [DgGeneratedType("year")]
  [DgGeneratedType("geometry")]
  [DgGeneratedType("INET6")]
  [DgGeneratedType("timestamp")]
  [DgGeneratedType("smallint")]
  [DgOptionsType(typeof(MySqlWeightedListGeneratorSingleValuesOptions))]
  [DgGeneratedType("bool")]
  [DgGeneratedType("double")]
  [Guid("0a3ca9a4-2c1e-4a5a-b343-7b14d8e2431d")]
  [DgGeneratedType("bigint")]
  [DgGeneratedType("int")]
  [DgGeneratedType("mediumint")]
  [DgGeneratedType("decimal")]
  [DgGeneratedType("numeric")]
  [DgGeneratedType("mediumtext")]
  [DgGeneratedType("longtext")]
  [DgGeneratedType("binary")]
  [DgGeneratedType("text")]
  [DgGeneratedType("tinytext")]
  [DgGeneratedType("varchar")]
  [DgGeneratedType("varbinary")]
  [DgGeneratedType("blob")]
  [DgGeneratedType("bit")]
  [DgGeneratedType("linestring")]
  [DgGeneratedType("tinyblob")]
  [DgGeneratedType("mediumblob")]
  [DgGeneratedType("longblob")]
  [DgGeneratedType("unumeric")]
  [DgGeneratedType("uint")]
  [DgGeneratedType("umediumint")]
  [DgGeneratedType("udouble")]
  [DgGeneratedType("ubigint")]
  [DgGeneratedType("udecimal")]
  [DgGeneratedType("usmallint")]
  [DgGeneratedType("datetime")]
  [DgGeneratedType("time")]
  [DgGeneratedType("char")]
  [DgGeneratedType("utinyint")]
  [DgGeneratedType("ufloat")]
  [DgGeneratedType("date")]
  [DgGeneratedType("point")]
  [DgGeneratedType("multilinestring")]
  [DgGeneratedType("geomcollection")]
  [DgGeneratedType("multipolygon")]
  [DgGeneratedType("geometrycollection")]
  [DgGeneratedType("multipoint")]
  [DgGeneratedType("polygon")]
  public class MySqlWeightedListGeneratorSingleValues : WeightedListGeneratorSingleValues
  {
    public MySqlWeightedListGeneratorSingleValues(IGeneratorOptions options) : base(options)
    {
    }
  }
}
