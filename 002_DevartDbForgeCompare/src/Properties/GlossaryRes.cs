/*
 * Supplies one localized string, read by its property name with the optional Culture.
 */
using System.Globalization;
using System.Resources;

namespace Devart.DbForge
{
	public static class GlossaryRes
	{
		private static readonly ResourceManager resources = Devart.Shell.Common.Utils.ResourceUtils.CreateManager(typeof(GlossaryRes));

		public static CultureInfo Culture { get; set; }

		public static string LogFileFilter => resources.GetString(nameof(LogFileFilter), Culture);
	}
}
