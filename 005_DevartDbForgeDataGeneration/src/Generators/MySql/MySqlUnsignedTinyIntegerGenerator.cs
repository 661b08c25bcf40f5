/*
 * Generates MySQL unsigned tinyint values through IntegralGeneratorBase<short>, which holds 0 to
 * 255. It uses the same MySqlTinyIntegerGeneratorOptions as the signed tinyint generator, so a
 * change to that options type affects both generators.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration;
using Devart.DbForge.DataGeneration.MySql.Options;
using Devart.DbForge.DataGeneration.Views;
using Devart.DbForge.MySql;

namespace Devart.DbForge.DataGeneration.Generators.MySql
{
    [Guid("fa76cd22-7ed8-4e19-94e0-73f9c42bb203")]
    [DgInfo(Name = "GeneratorNameUnsignedTinyint", Description = "GeneratorDescriptionUnsignedTinyint", ResourceSource = typeof(MySqlDataGeneratorSR), IsBaseGenerator = true)]
    [DgMatchPattern(Table = ".*", Column = ".*", Priority = 1)]
    [DgOptionView(typeof(MinMaxGeneratorView))]
    [DgOptionsType(typeof(MySqlTinyIntegerGeneratorOptions))]
    [DgGeneratedType("utinyint")]
    public class MySqlUnsignedTinyIntegerGenerator : IntegralGeneratorBase<short>
    {
        public MySqlUnsignedTinyIntegerGenerator(Interfaces.IGeneratorOptions options)
            : base(options)
        {
        }
    }
}
