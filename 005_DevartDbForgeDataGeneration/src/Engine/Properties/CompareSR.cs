/*
 * Serves localized strings for the shared synchronization option pages and database tooltips. Each
 * property asks the resource manager for the resource whose name is the property's own name, in
 * Culture.
 */
using System.Globalization;
using System.Resources;

namespace Devart.DbForge
{
	internal static class CompareSR
	{
		/// <summary>
		/// Created once, when the class is first used, and shared by every property.
		/// </summary>
		private static readonly ResourceManager resources = Devart.Shell.Common.Utils.ResourceUtils.CreateManager(typeof(CompareSR));

		/// <summary>
		/// Left null, the resource manager falls back to the current UI culture.
		/// </summary>
		public static CultureInfo Culture { get; set; }

		/// <summary>
		/// nameof ties the resource key to the property name, so renaming the property breaks the
		/// lookup, and a missing key yields null.
		/// </summary>
		public static string TooltipProviderDatabase => resources.GetString(nameof(TooltipProviderDatabase), Culture);
		public static string Synchronization_CategoryCommonOptions => resources.GetString(nameof(Synchronization_CategoryCommonOptions), Culture);
		public static string Synchronization_CategoryCommonDescription => resources.GetString(nameof(Synchronization_CategoryCommonDescription), Culture);
		public static string Synchronization_CategoryScriptCommentsOptions => resources.GetString(nameof(Synchronization_CategoryScriptCommentsOptions), Culture);
		public static string Synchronization_CategoryScriptCommentsDescription => resources.GetString(nameof(Synchronization_CategoryScriptCommentsDescription), Culture);
		public static string IncludeUseDatabase => resources.GetString(nameof(IncludeUseDatabase), Culture);
		public static string IncludeUseDatabaseDescription => resources.GetString(nameof(IncludeUseDatabaseDescription), Culture);
		public static string DataSynchronizationOptionDesc_UseCommitMode => resources.GetString(nameof(DataSynchronizationOptionDesc_UseCommitMode), Culture);
		public static string DataSynchronizationOptions_DropCheckConstraints => resources.GetString(nameof(DataSynchronizationOptions_DropCheckConstraints), Culture);
		public static string DataSynchronizationOptions_DisableForeignKeys => resources.GetString(nameof(DataSynchronizationOptions_DisableForeignKeys), Culture);
		public static string DataSynchronizationOptions_DropKeys => resources.GetString(nameof(DataSynchronizationOptions_DropKeys), Culture);
		public static string DataSynchronizationOptions_DisableDmlTrigger => resources.GetString(nameof(DataSynchronizationOptions_DisableDmlTrigger), Culture);
		public static string DataSynchronizationOptions_ExcludeComments => resources.GetString(nameof(DataSynchronizationOptions_ExcludeComments), Culture);
	}
}
