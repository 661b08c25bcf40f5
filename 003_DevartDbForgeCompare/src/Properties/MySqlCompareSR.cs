/*
 * Static accessors for this module's localized texts: each property asks the shared resource
 * manager for the string named like itself, in Culture.
 */
using System.Globalization;
using System.Resources;

namespace Devart.DbForge.MySql
{
	public static class MySqlCompareSR
	{
		private static readonly ResourceManager resources = Devart.Shell.Common.Utils.ResourceUtils.CreateManager(typeof(MySqlCompareSR));

		/// <summary>
		/// Left null, ResourceManager.GetString falls back to the current UI culture; setting it
		/// changes every text read after that.
		/// </summary>
		public static CultureInfo Culture { get; set; }

		public static string SchemaComparison_ServerVersionNotSupported => resources.GetString(nameof(SchemaComparison_ServerVersionNotSupported), Culture);
		public static string NewSchemaComparison => resources.GetString(nameof(NewSchemaComparison), Culture);
		public static string NewDataComparison => resources.GetString(nameof(NewDataComparison), Culture);
		public static string CreateScriptsFolder => resources.GetString(nameof(CreateScriptsFolder), Culture);
		public static string CreateScriptsFolder_SelectConnection => resources.GetString(nameof(CreateScriptsFolder_SelectConnection), Culture);
	}
}
