/*
 * MySQL data comparison wizard controller that only passes the container to its base.
 */
using Devart.DbForge.Compare.MySql;
using Devart.DbForge.Compare.Wizards;
using Devart.Shell;

namespace Devart.DbForge.Compare.Wizards
{
	public class MySqlDataComparisonWizardController : DataComparisonWizardController
	{
		public MySqlDataComparisonWizardController(IIocContainer container)
			: base(container)
		{
		}
	}
}
