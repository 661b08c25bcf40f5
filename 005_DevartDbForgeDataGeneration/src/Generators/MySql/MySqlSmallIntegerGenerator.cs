/*
 * Generates MySQL smallint values through IntegralGeneratorBase<short>, configured by
 * SmallIntegerGeneratorOptions and edited in the min/max view; short covers the smallint range of
 * -32,768 to 32,767 exactly.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration;
using Devart.DbForge.DataGeneration.Options;
using Devart.DbForge.DataGeneration.Views;

namespace Devart.DbForge.DataGeneration.Generators.MySql
{
    [Guid("af764550-746a-4a72-b9b3-37dff97b53e4")]
    [DgInfo(Name = "GeneratorNameSmallInt", Description = "GeneratorDescriptionSmallInt", ResourceSource = typeof(DataGeneratorSR), IsBaseGenerator = true)]
    [DgMatchPattern(Table = ".*", Column = ".*", Priority = 1)]
    [DgOptionView(typeof(MinMaxGeneratorView))]
    [DgOptionsType(typeof(SmallIntegerGeneratorOptions))]
    [DgGeneratedType("smallint")]
    public class MySqlSmallIntegerGenerator : IntegralGeneratorBase<short>
    {
        public MySqlSmallIntegerGenerator(Interfaces.IGeneratorOptions options)
            : base(options)
        {
        }
    }
}
