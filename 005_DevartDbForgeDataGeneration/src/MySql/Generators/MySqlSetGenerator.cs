/*
 * Handles MySQL SET columns with the shared enum generator, at priority 1 for any table and
 * column. It reuses the common enum option view and view model with MySQL enum options and its own
 * name and description resources. The sealed class adds no behaviour.
 */
using System;
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration.Generators;
using Devart.DbForge.DataGeneration.Interfaces;
using Devart.DbForge.DataGeneration.MySql.Options;
using Devart.DbForge.DataGeneration.Views;
using Devart.DbForge.MySql;

namespace Devart.DbForge.DataGeneration.MySql.Generators;

[DgMatchPattern(Table = ".*", Column = ".*", Priority = 1)]
[DgGeneratedType("SET")]
[DgOptionView(typeof(EnumGeneratorView), ViewModelType = typeof(EnumGeneratorOptionsViewModel))]
[Guid("7e4f437b-0f85-4b9a-b6c8-da2f8e2247a3")]
[DgOptionsType(typeof(MySqlEnumGeneratorOptions))]
[DgInfo(Name = "GeneratorNameSet",
        Description = "GeneratorDescriptionSet",
        ResourceSource = typeof(MySqlDataGeneratorSR),
        IsBaseGenerator = true)]
[Serializable]
public sealed class MySqlSetGenerator : EnumGenerator
{
    public MySqlSetGenerator(IGeneratorOptions options) : base(options)
    {
    }
}
