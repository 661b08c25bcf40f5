/*
 * Binds TimeGenerator to MySQL time columns at Priority 1, configured by MySqlTimeGeneratorOptions
 * and edited through the date-time settings view with DateTimeOptionsViewModel. The constructor
 * only forwards the options.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration;
using Devart.DbForge.DataGeneration.Generators;
using Devart.DbForge.DataGeneration.Views;
using Devart.DbForge.DataGeneration.MySql.Options;

namespace Devart.DbForge.DataGeneration.Generators.MySql
{
    [Guid("080e1bf4-47d7-4c9e-8172-569ec06b9adf")]
    [DgMatchPattern(Table = ".*", Column = ".*", Priority = 1)]
    [DgOptionView(typeof(DateTimeGeneratorSettingsView), ViewModelType = typeof(DateTimeOptionsViewModel))]
    [DgOptionsType(typeof(MySqlTimeGeneratorOptions))]
    [DgGeneratedType("time")]
    public class MySqlTimeGenerator : TimeGenerator
    {
        public MySqlTimeGenerator(Interfaces.IGeneratorOptions options)
            : base(options)
        {

        }
    }
}
