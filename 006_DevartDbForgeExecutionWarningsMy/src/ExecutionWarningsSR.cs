using System.Globalization;
using System.Resources;
using Devart.Shell.Integration;

[assembly: LocalizableResources(typeof(Devart.DbForge.ExecutionWarnings.MySql.ExecutionWarningsSR))]

namespace Devart.DbForge.ExecutionWarnings.MySql
{
    static class ExecutionWarningsSR
    {
        static readonly ResourceManager resources = Devart.Shell.Common.Utils.ResourceUtils.CreateManager(typeof(ExecutionWarningsSR));

        public static CultureInfo Culture { get; set; }

        public static string DeleteWithoutWhere => resources.GetString(nameof(DeleteWithoutWhere), Culture);

        public static string UpdateWithoutWhere => resources.GetString(nameof(UpdateWithoutWhere), Culture);

        public static string DeleteRuleDisplayName => resources.GetString(nameof(DeleteRuleDisplayName), Culture);

        public static string UpdateRuleDisplayName => resources.GetString(nameof(UpdateRuleDisplayName), Culture);

        public static string DeleteWithoutWhereRuleDescription => resources.GetString(nameof(DeleteWithoutWhereRuleDescription), Culture);

        public static string UpdateWithoutWhereRuleDescription => resources.GetString(nameof(UpdateWithoutWhereRuleDescription), Culture);
    }
}
