/*
 * Defines the MySQL data comparison wizard. It registers the connections, options and mapping
 * pages, each with an id, caption, description and help keyword. Saving to the command line is
 * offered only while the DataComparerCommandLine feature is available.
 */
using Devart.Shell;
using Devart.DbForge.Compare.Wizards;
using Devart.DbForge.Utils;

namespace Devart.DbForge.Compare.UI.MySql
{
    class MySqlDataComparisonWizard : DataComparisonWizard
    {
        public MySqlDataComparisonWizard(IIocContainer container) : base(container)
        {
        }

        /// <summary>
        /// The feature is checked each time the property is read, not cached.
        /// </summary>
        protected override bool AllowSaveToCommandLine
        {
            get
            {
                return ServiceManager.Features.IsAvailable("DataComparerCommandLine");
            }
        }

        protected override void RegisterPages()
        {
            this.RegisterPage(typeof(MySqlDataComparisonConnectionPage), "PageDataComparisonConnections", CompareSR.ComparisonSourceTargetPageCaption, CompareSR.ComparisonSourceTargetPageDescription, DbHelpKeywords.DataComparisonConnectionsPage);
            this.RegisterPage(typeof(MySqlDataComparisonOptionsPage), "PageDataComparisonOptions", CompareSR.DataComparisonOptionsPage_Caption, CompareSR.DataComparisonOptionsPage_Description, DbHelpKeywords.DataComparisonOptionsPage);
            this.RegisterPage(typeof(DataComparisonMappingPage), "PageComparisonMapping", CompareSR.DataComparisonMappingPage_Caption, CompareSR.DataComparisonMappingPage_Description, DbHelpKeywords.DataComparisonMappingPage);
        }
    }
}
