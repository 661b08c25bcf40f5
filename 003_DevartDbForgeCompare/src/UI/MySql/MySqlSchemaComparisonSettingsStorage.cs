/*
 * Extends schema comparison settings storage to keep a snapshot of the schema mapping: for each
 * mapping key, the list of target schema names. StoreSettings takes the snapshot from a
 * MySqlSchemaComparison, and HasSameMapping compares a live mapping against it.
 */
using System.Collections.Generic;
using Devart.DbForge.Compare.Wizards;
using Devart.Shell;

namespace Devart.DbForge.Compare.UI.MySql
{
    class MySqlSchemaComparisonSettingsStorage : SchemaComparisonSettingsStorage
    {
        /// <summary>
        /// Null until StoreSettings first runs, and HasSameMapping dereferences it, so
        /// StoreSettings must run before any comparison.
        /// </summary>
        public IDictionary<string, IList<string>> MappedTargetSchemas;

        public MySqlSchemaComparisonSettingsStorage(IIocContainer container) : base(container)
        {
        }

        /// <summary>
        /// The comparison must be a MySqlSchemaComparison. An existing dictionary is cleared and
        /// reused rather than replaced, so earlier entries never survive a new snapshot.
        /// </summary>
        public override void StoreSettings(global::Devart.DbForge.Compare.SchemaComparison comparison)
        {
            base.StoreSettings(comparison);
            if (this.MappedTargetSchemas == null) {
                this.MappedTargetSchemas = new Dictionary<string, IList<string>>();
            } else {
                this.MappedTargetSchemas.Clear();
            }
                            
            foreach (KeyValuePair<string, IList<global::Devart.DbForge.SchemaMappingObject>> pair in ((MySqlSchemaComparison)comparison).SchemaMapping.MappingData.SchemasMap)
            {
                this.MappedTargetSchemas.Add(pair.Key, new List<string>());
                foreach (global::Devart.DbForge.SchemaMappingObject mappingObject in pair.Value) {
                    this.MappedTargetSchemas[pair.Key].Add(mappingObject.TargetSchema);
                }
            }
        }

        /// <summary>
        /// Two mappings count as the same when they have the same key count and the same keys.
        /// Under each key, the list lengths must match and every given target schema must appear in
        /// the stored list. Duplicates are not checked: stored [a, b] against given [a, a] matches,
        /// while stored [a, a] against given [a, b] fails on b.
        /// </summary>
        public bool HasSameMapping(IDictionary<string, IList<global::Devart.DbForge.SchemaMappingObject>> schemasMap)
        {
            if (schemasMap.Count != this.MappedTargetSchemas.Count) {
                return false;
            }

            foreach (KeyValuePair<string, IList<global::Devart.DbForge.SchemaMappingObject>> pair in schemasMap) {
                if (!this.MappedTargetSchemas.ContainsKey(pair.Key) || this.MappedTargetSchemas[pair.Key].Count != pair.Value.Count) {
                    return false;
                }

                foreach (global::Devart.DbForge.SchemaMappingObject mappingObject in pair.Value) {
                    if (!this.MappedTargetSchemas[pair.Key].Contains(mappingObject.TargetSchema)) {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
