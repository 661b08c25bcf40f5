/*
 * MySQL schema comparison options page that turns option descriptions on and reports the options
 * id MySqlSchemaComparison; everything else comes from the base page.
 */
using Devart.Shell.UI;
using Devart.Shell;
using Devart.DbForge.Compare.MySql;
using Devart.DbForge.Compare;
using Devart.DbForge.Data;
using Devart.DbForge.Compare.Wizards;

namespace Devart.DbForge.Compare.Wizards
{
	public class MySqlSchemaComparisonOptionsPage : SchemaComparisonOptionsPage
	{
		public MySqlSchemaComparisonOptionsPage(IWizard wizard) : base(wizard)
		{
		}

		protected override bool ShowDescriptions
		{
			get
			{
				return true;
			}
		}

		protected override string OptionsId
		{
			get
			{
				return "MySqlSchemaComparison";
			}
		}
	}
}
