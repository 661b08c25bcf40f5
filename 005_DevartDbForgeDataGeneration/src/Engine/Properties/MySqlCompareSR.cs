/*
 * Serves the MySQL-specific localized strings for data synchronization options, namely bulk size
 * limiting and conversion from the ARCHIVE engine. Each property reads the resource named after
 * itself in Culture, or in the current UI culture when Culture is null.
 */
using System.Globalization;
using System.Resources;

namespace Devart.DbForge.MySql
{
	internal static class MySqlCompareSR
	{
		private static readonly ResourceManager resources = Devart.Shell.Common.Utils.ResourceUtils.CreateManager(typeof(MySqlCompareSR));

		public static CultureInfo Culture { get; set; }

		public static string DataSynchronizationOptionDesc_LimitBulkSize => resources.GetString(nameof(DataSynchronizationOptionDesc_LimitBulkSize), Culture);
		public static string DataSynchronizationOptionName_ConvertFromArchiveEngine => resources.GetString(nameof(DataSynchronizationOptionName_ConvertFromArchiveEngine), Culture);
		public static string DataSynchronizationOptionDesc_ConvertFromArchiveEngine => resources.GetString(nameof(DataSynchronizationOptionDesc_ConvertFromArchiveEngine), Culture);
	}
}
