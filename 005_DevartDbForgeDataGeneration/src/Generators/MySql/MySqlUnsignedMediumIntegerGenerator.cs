/*
 * Generates MySQL unsigned mediumint values through IntegralGeneratorBase<int>; int holds the full
 * 0 to 16,777,215 range. Its options type, MySqlMediumIntegerGeneratorOptions, carries no unsigned
 * marker in its name, and its resource keys come from MySqlDataGeneratorSR.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration;
using Devart.DbForge.DataGeneration.MySql.Options;
using Devart.DbForge.DataGeneration.Views;
using Devart.DbForge.MySql;

namespace Devart.DbForge.DataGeneration.Generators.MySql
{
    [Guid("302e33c8-d467-4c7c-9343-10da75e78cc4")]
    [DgInfo(Name = "GeneratorNameUnsignedMediumInt", Description = "GeneratorDescriptionUnsignedMediumInt", ResourceSource = typeof(MySqlDataGeneratorSR), IsBaseGenerator = true)]
    [DgMatchPattern(Table = ".*", Column = ".*", Priority = 1)]
    [DgOptionView(typeof(MinMaxGeneratorView))]
    [DgOptionsType(typeof(MySqlMediumIntegerGeneratorOptions))]
    [DgGeneratedType("umediumint")]
    public class MySqlUnsignedMediumIntegerGenerator : IntegralGeneratorBase<int>
    {
        public MySqlUnsignedMediumIntegerGenerator(Interfaces.IGeneratorOptions options)
            : base(options)
        {
        }
    }
}
