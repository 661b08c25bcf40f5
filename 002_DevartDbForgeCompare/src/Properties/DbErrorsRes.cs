/*
 * Holds the localized error texts of the comparison wizards, each read by its property name from
 * one ResourceManager, in Culture or, when that is null, the current UI culture.
 */
using System.Globalization;
using System.Resources;

namespace Devart.DbForge
{
	public static class DbErrorsRes
	{
		private static readonly ResourceManager resources = Devart.Shell.Common.Utils.ResourceUtils.CreateManager(typeof(DbErrorsRes));

		public static CultureInfo Culture { get; set; }

		/// <summary>
		/// Shown by DataComparisonWizard when the connections page fails its provider check.
		/// </summary>
		public static string Comparison_SelectDatasources => resources.GetString(nameof(Comparison_SelectDatasources), Culture);
		public static string Comparison_SourceControlNotAvailable => resources.GetString(nameof(Comparison_SourceControlNotAvailable), Culture);
	}
}
