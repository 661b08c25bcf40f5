/*
 * Exposes WeightedListGeneratorNestedValues for MySQL, edited through the weighted list view and
 * its view model and configured by MySqlWeightedListGeneratorNestedValuesOptions. Its type list
 * covers signed and unsigned numerics, date, datetime and time, character and text, and binary and
 * blob types. Bit, enum, set, year, timestamp, JSON and spatial types do not appear.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration;
using Devart.DbForge.DataGeneration.Generators;
using Devart.DbForge.DataGeneration.Interfaces;
using Devart.DbForge.DataGeneration.Views;
using Devart.DbForge.DataGeneration.MySql.Options;

namespace Devart.DbForge.DataGeneration.Generators.MySql
{
    /// <summary>
    /// This view and view model pair is also used by MySqlWeightedListGeneratorRangeValues.
    /// </summary>
    [Guid("1001f0cc-189a-41be-b238-5c965f1b1e41")]
    [DgOptionView(typeof(WeightedListView), ViewModelType = typeof(WeightedListViewModel))]
    [DgMatchPattern(Table = ".*", Column = ".*", Priority = 0)]
    [DgOptionsType(typeof(MySqlWeightedListGeneratorNestedValuesOptions))]

    [DgGeneratedType("ufloat")]
    [DgGeneratedType("udouble")]
    [DgGeneratedType("ubigint")]
    [DgGeneratedType("udecimal")]
    [DgGeneratedType("uint")]
    [DgGeneratedType("utinyint")]
    [DgGeneratedType("usmallint")]
    [DgGeneratedType("umediumint")]
    [DgGeneratedType("date")]
    [DgGeneratedType("datetime")]
    [DgGeneratedType("double")]
    [DgGeneratedType("float")]
    [DgGeneratedType("bigint")]
    [DgGeneratedType("decimal")]
    [DgGeneratedType("int")]
    [DgGeneratedType("mediumint")]
    [DgGeneratedType("smallint")]
    [DgGeneratedType("tinyint")]
    [DgGeneratedType("time")]
    [DgGeneratedType("char")]
    [DgGeneratedType("varchar")]
    [DgGeneratedType("binary")]
    [DgGeneratedType("blob")]
    [DgGeneratedType("mediumblob")]
    [DgGeneratedType("tinyblob")]
    [DgGeneratedType("longblob")]
    [DgGeneratedType("varbinary")]
    [DgGeneratedType("text")]
    [DgGeneratedType("longtext")]
    [DgGeneratedType("mediumtext")]
    [DgGeneratedType("tinytext")]
    public class MySqlWeightedListGeneratorNestedValues : WeightedListGeneratorNestedValues
    {
        /// <summary>
        /// Takes IGeneratorOptions and forwards it; the concrete options type appears only in
        /// DgOptionsType.
        /// </summary>
        public MySqlWeightedListGeneratorNestedValues(IGeneratorOptions options)
            : base(options)
        {
        }
    }
}
