/*
 * Exposes WeightedListGeneratorRangeValues for MySQL numeric, date, datetime and time columns,
 * sharing the weighted list view with the nested-values variant but using
 * MySqlWeightedListGeneratorRangeValuesOptions. No character, text or binary types are listed.
 */
using System;
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration.Generators;
using Devart.DbForge.DataGeneration;
using Devart.DbForge.DataGeneration.Interfaces;
using Devart.DbForge.DataGeneration.Views;
using Devart.DbForge.MySql;
using Devart.DbForge.DataGeneration.MySql.Options;

namespace Devart.DbForge.DataGeneration.Generators.MySql
{
    /// <summary>
    /// numeric and unumeric appear here and in no other type list in this folder.
    /// </summary>
    [Guid("d9744471-c362-47ae-a859-2f7af0647ca6")]
    [DgOptionView(typeof(WeightedListView), ViewModelType = typeof(WeightedListViewModel))]
    [DgMatchPattern(Table = ".*", Column = ".*", Priority = 0)]
    [DgOptionsType(typeof(MySqlWeightedListGeneratorRangeValuesOptions))]
    [DgGeneratedType("time")]
    [DgGeneratedType("int")]
    [DgGeneratedType("double")]
    [DgGeneratedType("decimal")]
    [DgGeneratedType("float")]
    [DgGeneratedType("bigint")]
    [DgGeneratedType("ubigint")]
    [DgGeneratedType("udecimal")]
    [DgGeneratedType("udouble")]
    [DgGeneratedType("ufloat")]
    [DgGeneratedType("uint")]
    [DgGeneratedType("umediumint")]
    [DgGeneratedType("unumeric")]
    [DgGeneratedType("datetime")]
    [DgGeneratedType("date")]
    [DgGeneratedType("tinyint")]
    [DgGeneratedType("utinyint")]
    [DgGeneratedType("usmallint")]
    [DgGeneratedType("mediumint")]
    [DgGeneratedType("numeric")]
    [DgGeneratedType("smallint")]
    public class MySqlWeightedListGeneratorRangeValues : WeightedListGeneratorRangeValues
    {
        /// <summary>
        /// Options are forwarded unchanged; all behaviour is inherited.
        /// </summary>
        public MySqlWeightedListGeneratorRangeValues(IGeneratorOptions options)
            : base(options)
        {
        }
    }
}
