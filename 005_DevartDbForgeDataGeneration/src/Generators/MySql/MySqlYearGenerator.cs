/*
 * Generates MySQL year values through IntegralGeneratorBase<short>, which easily holds the year
 * range of 1901 to 2155. It is configured by MySqlYearGeneratorOptions, edited in the min/max view
 * and labelled from MySqlDataGeneratorSR keys.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration;
using Devart.DbForge.DataGeneration.MySql.Options;
using Devart.DbForge.DataGeneration.Views;
using Devart.DbForge.MySql;

namespace Devart.DbForge.DataGeneration.Generators.MySql
{
    [Guid("dc3e2587-d93a-4f64-8d3d-be4f3b5782af")]
    [DgInfo(Name = "GeneratorNameYear", Description = "GeneratorDescriptionYear", ResourceSource = typeof(MySqlDataGeneratorSR), IsBaseGenerator = true)]
    [DgMatchPattern(Table = ".*", Column = ".*", Priority = 1)]
    [DgOptionView(typeof(MinMaxGeneratorView))]
    [DgOptionsType(typeof(MySqlYearGeneratorOptions))]
    [DgGeneratedType("year")]
    public class MySqlYearGenerator : IntegralGeneratorBase<short>
    {
        public MySqlYearGenerator(Interfaces.IGeneratorOptions options)
            : base(options)
        {
        }
    }
}
