/*
 * Serves the MySQL data generator's localized texts: every property looks up the resource whose
 * key is its own name, in the language held by Culture, through one ResourceManager that they all
 * share. Nothing is cached here, so each read calls the manager again, and a change to Culture
 * shows on the next read.
 */
using System.Globalization;
using System.Resources;

namespace Devart.DbForge.MySql
{
	public static class MySqlDataGeneratorSR
	{
		/// <summary>
		/// Created once, on first use of the class, and read by every property below.
		/// </summary>
		private static readonly ResourceManager resources = Devart.Shell.Common.Utils.ResourceUtils.CreateManager(typeof(MySqlDataGeneratorSR));

		/// <summary>
		/// Static and shared by all callers. Left null, it makes GetString use the current thread's
		/// UI culture, and setting it switches every text of the class at once.
		/// </summary>
		public static CultureInfo Culture { get; set; }

		/// <summary>
		/// nameof ties the key to the property name, so renaming a property also changes the
		/// resource it reads. A key that the resources lack gives null from GetString, not an
		/// exception.
		/// </summary>
		public static string GeneratorNameUnsignedBigint => resources.GetString(nameof(GeneratorNameUnsignedBigint), Culture);
		public static string GeneratorDescriptionUnsignedBigint => resources.GetString(nameof(GeneratorDescriptionUnsignedBigint), Culture);
		public static string GeneratorNameUnsignedMediumInt => resources.GetString(nameof(GeneratorNameUnsignedMediumInt), Culture);
		public static string GeneratorDescriptionUnsignedMediumInt => resources.GetString(nameof(GeneratorDescriptionUnsignedMediumInt), Culture);
		public static string GeneratorNameUnsignedSmallInt => resources.GetString(nameof(GeneratorNameUnsignedSmallInt), Culture);
		public static string GeneratorDescriptionUnsignedSmallInt => resources.GetString(nameof(GeneratorDescriptionUnsignedSmallInt), Culture);
		public static string GeneratorNameUnsignedTinyint => resources.GetString(nameof(GeneratorNameUnsignedTinyint), Culture);
		public static string GeneratorDescriptionUnsignedTinyint => resources.GetString(nameof(GeneratorDescriptionUnsignedTinyint), Culture);
		public static string GeneratorNameYear => resources.GetString(nameof(GeneratorNameYear), Culture);
		public static string GeneratorDescriptionYear => resources.GetString(nameof(GeneratorDescriptionYear), Culture);
		public static string GeneratorNameMultiPoint => resources.GetString(nameof(GeneratorNameMultiPoint), Culture);
		public static string GeneratorDescriptionMultiPoint => resources.GetString(nameof(GeneratorDescriptionMultiPoint), Culture);
		public static string GeneratorNamePolygon => resources.GetString(nameof(GeneratorNamePolygon), Culture);
		public static string GeneratorDescriptionPolygon => resources.GetString(nameof(GeneratorDescriptionPolygon), Culture);
		public static string GeneratorNameSet => resources.GetString(nameof(GeneratorNameSet), Culture);
		public static string GeneratorDescriptionSet => resources.GetString(nameof(GeneratorDescriptionSet), Culture);
		public static string WizardPageOptionsDescription => resources.GetString(nameof(WizardPageOptionsDescription), Culture);
		public static string SqlQueryWelcomeMessage => resources.GetString(nameof(SqlQueryWelcomeMessage), Culture);
		public static string ValidationMinPointCannotBeLessThanMinAllowed => resources.GetString(nameof(ValidationMinPointCannotBeLessThanMinAllowed), Culture);
		public static string ValidationMaxPointCannotBeMoreThanMaxAllowed => resources.GetString(nameof(ValidationMaxPointCannotBeMoreThanMaxAllowed), Culture);
		public static string ValidationMinPointLessOrEqualToMaxPoint => resources.GetString(nameof(ValidationMinPointLessOrEqualToMaxPoint), Culture);
		/// <summary>
		/// The option names and descriptions follow the same rule: the key is the property name,
		/// with the underscore kept, as in DataGenerationOptionName_UseCommitMode.
		/// </summary>
		public static string DataGenerationOptionName_UseCommitMode => resources.GetString(nameof(DataGenerationOptionName_UseCommitMode), Culture);
		public static string DataGenerationOptionName_LimitBulk => resources.GetString(nameof(DataGenerationOptionName_LimitBulk), Culture);
		public static string DataGenerationOptionDesc_DisableDmlTriggers => resources.GetString(nameof(DataGenerationOptionDesc_DisableDmlTriggers), Culture);
	}
}
