/*
 * Provides the localized names of the schema and data comparison kinds, looked up by property name
 * with the optional Culture.
 */
using System.Globalization;
using System.Resources;

namespace Devart.DbForge
{
	public static class UISR
	{
		private static readonly ResourceManager resources = Devart.Shell.Common.Utils.ResourceUtils.CreateManager(typeof(UISR));

		public static CultureInfo Culture { get; set; }

		public static string SchemaComparison => resources.GetString(nameof(SchemaComparison), Culture);
		/// <summary>
		/// Title of the command-line settings editor that DataComparisonWizard opens.
		/// </summary>
		public static string DataComparison => resources.GetString(nameof(DataComparison), Culture);
	}
}
