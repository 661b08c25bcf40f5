/*
 * Generic MySQL schema synchronization options page for class comparison objects; it only sets its
 * options id to MySqlSchemaSynchronization.
 */
using Devart.Shell;
using Devart.DbForge.Compare.UI.Wizards.DatabaseSynchronization;

namespace Devart.DbForge.Compare.UI.MySql
{
    class MySqlSchemaSynchronizationOptionsPage<TComparisonObject> : DatabaseSynchronizationOptionsPage<TComparisonObject>
        where TComparisonObject : class, IComparisonObject
    {
        public MySqlSchemaSynchronizationOptionsPage(IWizard wizard) : base(wizard)
        {
        }

        protected override string OptionsId => "MySqlSchemaSynchronization";
    }
}
