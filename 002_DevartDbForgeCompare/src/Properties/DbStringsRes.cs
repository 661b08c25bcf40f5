/*
 * Offers two shared localized strings, each looked up by its property name in one ResourceManager
 * using Culture or, when that is null, the current UI culture.
 */
using System.Globalization;
using System.Resources;

namespace Devart.DbForge
{
	public static class DbStringsRes
	{
		private static readonly ResourceManager resources = Devart.Shell.Common.Utils.ResourceUtils.CreateManager(typeof(DbStringsRes));

		public static CultureInfo Culture { get; set; }

		public static string AbortWizard => resources.GetString(nameof(AbortWizard), Culture);
		public static string SqlFileFilter => resources.GetString(nameof(SqlFileFilter), Culture);
	}
}
