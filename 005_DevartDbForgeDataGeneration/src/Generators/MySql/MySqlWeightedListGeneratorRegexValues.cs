/*
 * Registers a MySQL weighted-list generator whose list entries are regex values. Its options live
 * in MySqlWeightedListGeneratorRegexValuesOptions, and it is edited in WeightedListView through
 * MySqlWeightedListViewModel. It matches any table and column at priority 0 and adds no behaviour
 * beyond WeightedListGeneratorRegexValues.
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
  /// <summary>
  /// Covers integer, unsigned, floating, decimal, date and time, char, text, blob and binary types.
  /// It leaves out bool, bit, year, timestamp, numeric, UUID, INET6 and the spatial types, which
  /// the single-values variant also accepts. Attribute order carries no meaning for reflection.
  /// </summary>
  [DgGeneratedType("uint")]    
  [DgGeneratedType("tinyint")]
  [DgGeneratedType("float")]
  [DgGeneratedType("double")]
  [DgGeneratedType("decimal")]
  [DgOptionsType(typeof(MySqlWeightedListGeneratorRegexValuesOptions))]
  [DgGeneratedType("date")]
  [Guid("7d87d580-2505-453a-a7b8-3eb15a7443d6")]
  [DgGeneratedType("int")]
  [DgGeneratedType("umediumint")]
  [DgGeneratedType("udecimal")]
  [DgGeneratedType("ubigint")]
  [DgGeneratedType("datetime")]
  [DgGeneratedType("time")]
  [DgGeneratedType("ufloat")]
  [DgGeneratedType("usmallint")]
  [DgGeneratedType("utinyint")]
  [DgGeneratedType("udouble")]
  [DgGeneratedType("bigint")]
  [DgGeneratedType("mediumint")]
  [DgGeneratedType("smallint")]
  [DgGeneratedType("tinyblob")]
  [DgGeneratedType("mediumblob")]
  [DgGeneratedType("longblob")]
  [DgMatchPattern(Table = ".*", Column = ".*", Priority = 0)]
  [DgOptionView(typeof(WeightedListView), ViewModelType = typeof(MySqlWeightedListViewModel))]
  [DgGeneratedType("blob")]
  [DgGeneratedType("tinytext")]
  [DgGeneratedType("text")]
  [DgGeneratedType("char")]
  [DgGeneratedType("varchar")]
  [DgGeneratedType("mediumtext")]
  [DgGeneratedType("longtext")]
  [DgGeneratedType("binary")]
  [DgGeneratedType("varbinary")]
  public class MySqlWeightedListGeneratorRegexValues : WeightedListGeneratorRegexValues
  {
    public MySqlWeightedListGeneratorRegexValues(IGeneratorOptions options) : base(options)
    {
    }
  }
}
