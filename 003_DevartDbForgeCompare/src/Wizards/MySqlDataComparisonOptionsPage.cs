/*
 * MySQL data comparison options page whose only change from its base is the options id
 * MySqlDataComparison.
 */
using Devart.DbForge.Compare.Wizards;

namespace Devart.DbForge.Compare.Wizards
{
public class MySqlDataComparisonOptionsPage : DataComparisonOptionsPage
{
	public MySqlDataComparisonOptionsPage(global::Devart.Shell.IWizard wizard)
		: base(wizard)
	{
	}

	protected override string OptionsId => "MySqlDataComparison";
}
}
