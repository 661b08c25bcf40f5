/*
 * Data synchronization options page for MySQL; it differs from its base only in reporting the
 * options id MySqlDataSynchronization.
 */
using Devart.Shell;
using Devart.DbForge.Compare.Wizards;

namespace Devart.DbForge.Compare.UI.MySql
{
    class MySqlDataSynchronizationOptionsPage : DataSynchronizationOptionsPage
    {
        public MySqlDataSynchronizationOptionsPage(IWizard wizard) : base(wizard)
        {
        }

        protected override string OptionsId => "MySqlDataSynchronization";
    }
}
