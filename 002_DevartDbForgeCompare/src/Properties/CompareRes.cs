/*
 * Exposes the localized strings of the comparison command-line settings editor as static
 * properties. Each property uses nameof to look up the resource whose key is its own name, through
 * one shared ResourceManager and the settable Culture, so renaming a property changes the key it
 * reads.
 */
using System.Globalization;
using System.Resources;

namespace Devart.DbForge.Compare
{
	public static class CompareRes
	{
		/// <summary>
		/// Created once, when the class is first used, by the shell's resource helper for this
		/// type; every property below reads through this one instance.
		/// </summary>
		private static readonly ResourceManager resources = Devart.Shell.Common.Utils.ResourceUtils.CreateManager(typeof(CompareRes));

		/// <summary>
		/// While null, the ResourceManager uses the current UI culture for each lookup; once set,
		/// all strings of this class come from that culture.
		/// </summary>
		public static CultureInfo Culture { get; set; }

		/// <summary>
		/// Each access does a new lookup, so a change of Culture shows on the next read; GetString
		/// returns null when the resources hold no entry with this key.
		/// </summary>
		public static string ComparisonCommandLineSettingsEditor_Execute => resources.GetString(nameof(ComparisonCommandLineSettingsEditor_Execute), Culture);
		public static string ComparisonCommandLineSettingsEditor_ErrorCode => resources.GetString(nameof(ComparisonCommandLineSettingsEditor_ErrorCode), Culture);
		public static string ComparisonCommandLineSettingsEditor_ArgumentsFile => resources.GetString(nameof(ComparisonCommandLineSettingsEditor_ArgumentsFile), Culture);
		public static string ComparisonCommandLineSettingsEditor_ObjectsFilter => resources.GetString(nameof(ComparisonCommandLineSettingsEditor_ObjectsFilter), Culture);
		public static string ComparisonCommandLineSettingsEditor_LogFile => resources.GetString(nameof(ComparisonCommandLineSettingsEditor_LogFile), Culture);
		public static string ComparisonCommandLineSettingsEditor_SynchronizationOptions => resources.GetString(nameof(ComparisonCommandLineSettingsEditor_SynchronizationOptions), Culture);
		public static string ComparisonCommandLineSettingsEditor_SynchronizationFile => resources.GetString(nameof(ComparisonCommandLineSettingsEditor_SynchronizationFile), Culture);
		public static string ComparisonCommandLineSettingsEditor_Synchronization => resources.GetString(nameof(ComparisonCommandLineSettingsEditor_Synchronization), Culture);
		public static string ComparisonCommandLineSettingsEditor_Target => resources.GetString(nameof(ComparisonCommandLineSettingsEditor_Target), Culture);
		public static string ComparisonCommandLineSettingsEditor_Source => resources.GetString(nameof(ComparisonCommandLineSettingsEditor_Source), Culture);
		public static string ComparisonCommandLineSettingsEditor_ReportIncludeObjects => resources.GetString(nameof(ComparisonCommandLineSettingsEditor_ReportIncludeObjects), Culture);
		public static string ComparisonCommandLineSettingsEditor_ReportFormat => resources.GetString(nameof(ComparisonCommandLineSettingsEditor_ReportFormat), Culture);
		public static string ComparisonCommandLineSettingsEditor_Report => resources.GetString(nameof(ComparisonCommandLineSettingsEditor_Report), Culture);
		public static string ComparisonCommandLineSettingsEditor_ComparisonOptions => resources.GetString(nameof(ComparisonCommandLineSettingsEditor_ComparisonOptions), Culture);
		public static string ComparisonCommandLineSettingsEditor_ComparisonProject => resources.GetString(nameof(ComparisonCommandLineSettingsEditor_ComparisonProject), Culture);
	}
}
