/*
 * Declares MySQL's base bigint generator. It reuses the long-valued integral generator with
 * BigIntegerGeneratorOptions and the min/max view, and matches any table and column at priority 1,
 * versus 0 for the weighted-list and XML generators.
 */
using System;
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration.Generators;
using Devart.DbForge.DataGeneration.Interfaces;
using Devart.DbForge.DataGeneration.MySql.Options;
using Devart.DbForge.DataGeneration.Options;
using Devart.DbForge.DataGeneration.Views;

namespace Devart.DbForge.DataGeneration.Generators.MySql
{
  [Guid("8ca99ddd-4774-46c9-b02f-e288dd781ed7")]
  [DgInfo(Name = "GeneratorNameBigint", Description = "GeneratorDescriptionBigint", ResourceSource = typeof(DataGeneratorSR), IsBaseGenerator = true)]
  [DgGeneratedType("bigint")]
  [DgOptionsType(typeof(BigIntegerGeneratorOptions))]
  [DgOptionView(typeof(MinMaxGeneratorView))]
  [DgMatchPattern(Table = ".*", Column = ".*", Priority = 1)]
  public class MySqlBigIntegerGenerator : IntegralGeneratorBase<long>
  {
    /// <summary>
    /// Adds no behaviour of its own; the options go straight to IntegralGeneratorBase&lt;long&gt;.
    /// </summary>
    public MySqlBigIntegerGenerator(IGeneratorOptions options) : base(options)
    {
    }
  }
}
