/*
 * Generates MySQL unsigned bigint values through IntegralGeneratorBase<ulong>, whose range of 0 to
 * 18,446,744,073,709,551,615 matches the column type exactly. It is configured by
 * MySqlUnsignedBigIntGeneratorOptions, and its resource keys come from MySqlDataGeneratorSR.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration;
using Devart.DbForge.DataGeneration.MySql.Options;
using Devart.DbForge.DataGeneration.Views;
using Devart.DbForge.MySql;

namespace Devart.DbForge.DataGeneration.Generators.MySql
{
    [Guid("886580f8-ec8e-47d0-b25b-f7883fede477")]
    [DgInfo(Name = "GeneratorNameUnsignedBigint", Description = "GeneratorDescriptionUnsignedBigint", ResourceSource = typeof(MySqlDataGeneratorSR), IsBaseGenerator = true)]
    [DgMatchPattern(Table = ".*", Column = ".*", Priority = 1)]
    [DgOptionView(typeof(MinMaxGeneratorView))]
    [DgOptionsType(typeof(MySqlUnsignedBigIntGeneratorOptions))]
    [DgGeneratedType("ubigint")]
    public class MySqlUnsignedBigIntegerGenerator : IntegralGeneratorBase<ulong>
    {
        public MySqlUnsignedBigIntegerGenerator(Interfaces.IGeneratorOptions options)
            : base(options)
        {
        }
    }
}
