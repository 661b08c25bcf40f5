/*
 * Serves the localized label texts of the geometry collection generator view, covering the
 * minimum, maximum and geometry-object labels. Each property reads the resource whose name is the
 * property's own name in Culture, or in the current UI culture when Culture is null.
 */
using System.Globalization;
using System.Resources;

namespace Devart.DbForge.MySql
{
	internal static class MySqlDataGeneratorRes
	{
		private static readonly ResourceManager resources = Devart.Shell.Common.Utils.ResourceUtils.CreateManager(typeof(MySqlDataGeneratorRes));

		public static CultureInfo Culture { get; set; }

		public static string MySqlGeometryCollectionGeneratorView_lbMin_Text => resources.GetString(nameof(MySqlGeometryCollectionGeneratorView_lbMin_Text), Culture);
		public static string MySqlGeometryCollectionGeneratorView_lbMax_Text => resources.GetString(nameof(MySqlGeometryCollectionGeneratorView_lbMax_Text), Culture);
		public static string MySqlGeometryCollectionGeneratorView_lbGeometryObjects_Text => resources.GetString(nameof(MySqlGeometryCollectionGeneratorView_lbGeometryObjects_Text), Culture);
	}
}
