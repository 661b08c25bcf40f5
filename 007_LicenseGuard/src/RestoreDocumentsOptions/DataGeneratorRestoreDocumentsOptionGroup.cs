/*
 * Overrides this product's defaults for restoring documents. Open documents are restored, the last
 * active window is not reactivated, and only sql, xml, txt and dgen files qualify.
 */
using Devart.DbForge.Shell.Core;
using Devart.Shell;

namespace RestoreDocumentsOptions
{
	[OptionGroup(Name="RestoreDocuments")]
	class DataGeneratorRestoreDocumentsOptionGroup : Devart.Shell.RestoreDocumentsOptionGroup
	{
		public DataGeneratorRestoreDocumentsOptionGroup()
		{
			base.ChangeDefaultValue("RestoreOpenDocuments", true);
			base.ChangeDefaultValue("ActivateLastActiveWindow", false);
			base.ChangeDefaultValue("RestorableFileTypes", "sql|xml|txt|dgen");
		}
	}
}
