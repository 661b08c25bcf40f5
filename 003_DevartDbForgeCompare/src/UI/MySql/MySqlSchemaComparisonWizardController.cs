/*
 * After the base update, requests a rerun of the mapping and settings stages when a stored mapping
 * snapshot exists and differs from the comparison's current mapping. With no snapshot yet, no
 * stage is added. The settings storage must be the MySQL type.
 */
using Devart.DbForge.Compare.Wizards;
using Devart.Shell;

namespace Devart.DbForge.Compare.UI.MySql
{
    class MySqlSchemaComparisonWizardController : SchemaComparisonWizardController
    {
        public MySqlSchemaComparisonWizardController(IIocContainer container) : base(container)
        {
        }

        public override void UpdateCompareChanges(global::Devart.DbForge.Compare.SchemaComparison comparison)
        {
            base.UpdateCompareChanges(comparison);
            MySqlSchemaComparisonSettingsStorage storage = (MySqlSchemaComparisonSettingsStorage)this.ComparisonSettingsStorage;
            if (storage.MappedTargetSchemas != null && !storage.HasSameMapping(((MySqlSchemaComparison)comparison).SchemaMapping.MappingData.SchemasMap)) {
                this.CompareOperations |= global::Devart.DbForge.Compare.CompareOperationType.MappingStage | global::Devart.DbForge.Compare.CompareOperationType.SettingsStage;
            }
        }
    }
}
