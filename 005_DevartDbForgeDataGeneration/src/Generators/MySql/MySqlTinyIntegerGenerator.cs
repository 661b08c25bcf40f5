/*
 * Generates MySQL tinyint values through IntegralGeneratorBase<short>, configured by
 * MySqlTinyIntegerGeneratorOptions and edited in the min/max view. short is wider than the signed
 * tinyint range of -128 to 127.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration;
using Devart.DbForge.DataGeneration.MySql.Options;
using Devart.DbForge.DataGeneration.Options;
using Devart.DbForge.DataGeneration.Views;

namespace Devart.DbForge.DataGeneration.Generators.MySql
{
    [Guid("31d3fe37-8dc9-4944-ab5e-336aa9a2b97a")]
    [DgInfo(Name = "GeneratorNameTinyint", Description = "GeneratorDescriptionTinyint", ResourceSource = typeof(DataGeneratorSR), IsBaseGenerator = true)]
    [DgMatchPattern(Table = ".*", Column = ".*", Priority = 1)]
    [DgOptionView(typeof(MinMaxGeneratorView))]
    [DgOptionsType(typeof(MySqlTinyIntegerGeneratorOptions))]
    [DgGeneratedType("tinyint")]
    public class MySqlTinyIntegerGenerator : IntegralGeneratorBase<short>
    {
        public MySqlTinyIntegerGenerator(Interfaces.IGeneratorOptions options)
            : base(options)
        {
        }
    }
}
