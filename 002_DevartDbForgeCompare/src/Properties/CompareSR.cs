/*
 * Gives the comparison and synchronization wizards their localized captions, page titles and
 * descriptions, messages and filter texts. Each is a static property that reads the resource named
 * by the property itself through one ResourceManager. Lookups use Culture when it is set and the
 * current UI culture when it is null.
 */
using System.Globalization;
using System.Resources;

namespace Devart.DbForge
{
	public static class CompareSR
	{
		/// <summary>
		/// Built once by the shell's resource helper for this type and shared by every property, so
		/// all of them follow the same Culture.
		/// </summary>
		private static readonly ResourceManager resources = Devart.Shell.Common.Utils.ResourceUtils.CreateManager(typeof(CompareSR));

		public static CultureInfo Culture { get; set; }

		/// <summary>
		/// No value is cached: each read asks the ResourceManager again, and a key missing from the
		/// resources comes back as null.
		/// </summary>
		public static string SchemaComparisonWizardNewCaption => resources.GetString(nameof(SchemaComparisonWizardNewCaption), Culture);
		public static string Comparison_StartText => resources.GetString(nameof(Comparison_StartText), Culture);
		public static string SaveArguments => resources.GetString(nameof(SaveArguments), Culture);
		public static string SaveArgumentsHint => resources.GetString(nameof(SaveArgumentsHint), Culture);
		public static string ComparisonSourceTargetPageCaption => resources.GetString(nameof(ComparisonSourceTargetPageCaption), Culture);
		public static string ComparisonSourceTargetPageDescription => resources.GetString(nameof(ComparisonSourceTargetPageDescription), Culture);
		public static string SchemaComparisonOptionsPageCaption => resources.GetString(nameof(SchemaComparisonOptionsPageCaption), Culture);
		public static string SchemaComparisonOptionsPageDescription => resources.GetString(nameof(SchemaComparisonOptionsPageDescription), Culture);
		public static string SchemaComparisonMappingPageCaption => resources.GetString(nameof(SchemaComparisonMappingPageCaption), Culture);
		public static string SchemaComparisonMappingPageDescription => resources.GetString(nameof(SchemaComparisonMappingPageDescription), Culture);
		public static string DataComparisonOptionsPage_Caption => resources.GetString(nameof(DataComparisonOptionsPage_Caption), Culture);
		public static string DataComparisonOptionsPage_Description => resources.GetString(nameof(DataComparisonOptionsPage_Description), Culture);
		public static string DataComparisonMappingPage_Caption => resources.GetString(nameof(DataComparisonMappingPage_Caption), Culture);
		public static string DataComparisonMappingPage_Description => resources.GetString(nameof(DataComparisonMappingPage_Description), Culture);
		public static string ScfltFileFilter => resources.GetString(nameof(ScfltFileFilter), Culture);
		public static string DataComparisonWizardNewCaption => resources.GetString(nameof(DataComparisonWizardNewCaption), Culture);
		/// <summary>
		/// SynchronizationWizardBase uses this as its caption; the output and options caption and
		/// description pairs below are what its subclasses pass when they register their two pages.
		/// </summary>
		public static string SynchronizationWizardCaption => resources.GetString(nameof(SynchronizationWizardCaption), Culture);
		public static string SynchronizationOutputPageCaption => resources.GetString(nameof(SynchronizationOutputPageCaption), Culture);
		public static string SynchronizationOutputPageDescription => resources.GetString(nameof(SynchronizationOutputPageDescription), Culture);
		public static string SynchronizationOptionsPageCaption => resources.GetString(nameof(SynchronizationOptionsPageCaption), Culture);
		public static string SynchronizationOptionsPageDescription => resources.GetString(nameof(SynchronizationOptionsPageDescription), Culture);
		/// <summary>
		/// Used as a composite format string: SynchronizationWizardBase.AfterWork passes it to
		/// string.Format with the synchronization result text as the only argument.
		/// </summary>
		public static string SynchronizationScriptWritten => resources.GetString(nameof(SynchronizationScriptWritten), Culture);
		public static string ArgumentsFileFilter => resources.GetString(nameof(ArgumentsFileFilter), Culture);
	}
}
