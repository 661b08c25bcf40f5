/*
 * Generates MySQL unsigned smallint values through IntegralGeneratorBase<ushort>, whose range of 0
 * to 65,535 matches the column type exactly. It is configured by
 * MySqlUnsignedSmallIntegerGeneratorOptions and edited in the min/max view, at Priority 1.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration;
using Devart.DbForge.DataGeneration.MySql.Options;
using Devart.DbForge.DataGeneration.Views;
using Devart.DbForge.MySql;

namespace Devart.DbForge.DataGeneration.Generators.MySql
{
    [Guid("32e0939a-f176-41b2-9cbc-a53b59cc3b2c")]
    [DgInfo(Name = "GeneratorNameUnsignedSmallInt", Description = "GeneratorDescriptionUnsignedSmallInt", ResourceSource = typeof(MySqlDataGeneratorSR), IsBaseGenerator = true)]
    [DgMatchPattern(Table = ".*", Column = ".*", Priority = 1)]
    [DgOptionView(typeof(MinMaxGeneratorView))]
    [DgOptionsType(typeof(MySqlUnsignedSmallIntegerGeneratorOptions))]
    [DgGeneratedType("usmallint")]
    public class MySqlUnsignedSmallIntegerGenerator : IntegralGeneratorBase<ushort>
    {
        public MySqlUnsignedSmallIntegerGenerator(Interfaces.IGeneratorOptions options)
            : base(options)
        {
        }
    }
}
