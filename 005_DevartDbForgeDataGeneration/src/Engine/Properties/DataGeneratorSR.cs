/*
 * Serves the localized strings of the data generator: generator names and descriptions, labels and
 * captions, option descriptions, category names and validation messages. Every property looks up
 * the resource named after itself in Culture through one shared resource manager. This class is
 * public, unlike the other string classes here, and its members are read by the model and option
 * types, for example in GeneratorCategory attributes and in validation.
 */
using System.Globalization;
using System.Resources;

namespace Devart.DbForge.DataGeneration
{
	public static class DataGeneratorSR
	{
		/// <summary>
		/// Built once, on first use of the class.
		/// </summary>
		private static readonly ResourceManager resources = Devart.Shell.Common.Utils.ResourceUtils.CreateManager(typeof(DataGeneratorSR));

		/// <summary>
		/// Null means the current UI culture is used.
		/// </summary>
		public static CultureInfo Culture { get; set; }

		/// <summary>
		/// The key comes from nameof, so a property rename must be matched in the resources, or the
		/// lookup returns null.
		/// </summary>
		public static string GeneratorNameBigint => resources.GetString(nameof(GeneratorNameBigint), Culture);
		public static string GeneratorDescriptionBigint => resources.GetString(nameof(GeneratorDescriptionBigint), Culture);
		public static string GeneratorNameBinary => resources.GetString(nameof(GeneratorNameBinary), Culture);
		public static string GeneratorDescriptionBinary => resources.GetString(nameof(GeneratorDescriptionBinary), Culture);
		public static string GeneratorNameChar => resources.GetString(nameof(GeneratorNameChar), Culture);
		public static string GeneratorDescriptionChar => resources.GetString(nameof(GeneratorDescriptionChar), Culture);
		public static string GeneratorNameSmallInt => resources.GetString(nameof(GeneratorNameSmallInt), Culture);
		public static string GeneratorDescriptionSmallInt => resources.GetString(nameof(GeneratorDescriptionSmallInt), Culture);
		public static string GeneratorNameTinyint => resources.GetString(nameof(GeneratorNameTinyint), Culture);
		public static string GeneratorDescriptionTinyint => resources.GetString(nameof(GeneratorDescriptionTinyint), Culture);
		public static string GeneratorNameStringUniqueidentifier => resources.GetString(nameof(GeneratorNameStringUniqueidentifier), Culture);
		public static string GeneratorDescriptionUniqueidentifier => resources.GetString(nameof(GeneratorDescriptionUniqueidentifier), Culture);
		public static string ArrowButtonHint => resources.GetString(nameof(ArrowButtonHint), Culture);
		public static string ProgressTitleDescribeDatabase => resources.GetString(nameof(ProgressTitleDescribeDatabase), Culture);
		public static string DocumentDataGeneratorFileFilter => resources.GetString(nameof(DocumentDataGeneratorFileFilter), Culture);
		public static string DataGenerationOptionDesc_DropCheckConstraints => resources.GetString(nameof(DataGenerationOptionDesc_DropCheckConstraints), Culture);
		public static string DataGenerationOptionDesc_DisableForeignKeys => resources.GetString(nameof(DataGenerationOptionDesc_DisableForeignKeys), Culture);
		public static string DataGenerationOptionDesc_DropKeys => resources.GetString(nameof(DataGenerationOptionDesc_DropKeys), Culture);
		public static string DataGenerationOptionDesc_ExcludeComments => resources.GetString(nameof(DataGenerationOptionDesc_ExcludeComments), Culture);
		/// <summary>
		/// The category properties are also named as strings in the ResourceName of the
		/// GeneratorCategory attributes, and those strings must match these names.
		/// </summary>
		public static string CategoryBasic => resources.GetString(nameof(CategoryBasic), Culture);
		public static string CategoryMeaningful => resources.GetString(nameof(CategoryMeaningful), Culture);
		public static string CategoryUserDefined => resources.GetString(nameof(CategoryUserDefined), Culture);
		public static string NewDataGenerationCaption => resources.GetString(nameof(NewDataGenerationCaption), Culture);
		public static string NewDataGenerationText => resources.GetString(nameof(NewDataGenerationText), Culture);
		public static string OpenDataGenerationText => resources.GetString(nameof(OpenDataGenerationText), Culture);
		public static string ConnectionLabel => resources.GetString(nameof(ConnectionLabel), Culture);
		public static string DatabaseLabel => resources.GetString(nameof(DatabaseLabel), Culture);
		public static string RowsLabel => resources.GetString(nameof(RowsLabel), Culture);
		public static string GeneratorLabel => resources.GetString(nameof(GeneratorLabel), Culture);
		public static string PreviewLabel => resources.GetString(nameof(PreviewLabel), Culture);
		public static string PopulateText => resources.GetString(nameof(PopulateText), Culture);
		public static string PopulateCaption => resources.GetString(nameof(PopulateCaption), Culture);
		public static string OutputLabel => resources.GetString(nameof(OutputLabel), Culture);
		public static string ValidationMinGreaterThanMax => resources.GetString(nameof(ValidationMinGreaterThanMax), Culture);
		/// <summary>
		/// Used with string.Format and two arguments, the lower and upper bound, so the text must
		/// have two placeholders.
		/// </summary>
		public static string ValidationValueOutOfRange => resources.GetString(nameof(ValidationValueOutOfRange), Culture);
		public static string NoConnections => resources.GetString(nameof(NoConnections), Culture);
		public static string PopulateDone => resources.GetString(nameof(PopulateDone), Culture);
		public static string CollisionError => resources.GetString(nameof(CollisionError), Culture);
		/// <summary>
		/// The error for an ENUM column with no value selected.
		/// </summary>
		public static string ValidationNoValueSelected => resources.GetString(nameof(ValidationNoValueSelected), Culture);
		public static string ValueNotOfColumnType => resources.GetString(nameof(ValueNotOfColumnType), Culture);
	}
}
