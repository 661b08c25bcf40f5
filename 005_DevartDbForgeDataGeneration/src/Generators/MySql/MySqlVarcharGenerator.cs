/*
 * Uses StringGenerator for MySQL char, varchar and the text types, configured by
 * MySqlVarcharGeneratorOptions and edited through the string settings view with
 * StringOptionsViewModel.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration;
using Devart.DbForge.DataGeneration.Views;
using Devart.DbForge.DataGeneration.MySql.Options;

namespace Devart.DbForge.DataGeneration.Generators.MySql
{
    /// <summary>
    /// The name key is GeneratorNameChar and IsBaseGenerator is set, but unlike the integer and
    /// time generators it matches at Priority 0.
    /// </summary>
    [Guid("8c8e7b4a-4c59-405c-b4bf-27726eddc94c")]
    [DgInfo(Name = "GeneratorNameChar", Description = "GeneratorDescriptionChar", ResourceSource = typeof(DataGeneratorSR), IsBaseGenerator = true)]
    [DgMatchPattern(Table = ".*", Column = ".*", Priority = 0)]
    [DgOptionView(typeof(StringGeneratorSettingsView), ViewModelType = typeof(StringOptionsViewModel))]
    [DgOptionsType(typeof(MySqlVarcharGeneratorOptions))]
    [DgGeneratedType("char")]
    [DgGeneratedType("varchar")]
    [DgGeneratedType("tinytext")]
    [DgGeneratedType("text")]
    [DgGeneratedType("mediumtext")]
    [DgGeneratedType("longtext")]
    public class MySqlVarcharGenerator : StringGenerator
    {
        public MySqlVarcharGenerator(Interfaces.IGeneratorOptions options)
            : base(options)
        {
        }
    }
}
