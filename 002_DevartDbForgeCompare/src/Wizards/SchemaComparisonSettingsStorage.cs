/*
 * Holds the source and target providers and a copy of the options from the last stored schema
 * comparison; StoreSettings keeps the providers by reference but copies option values into the
 * group already held in Options.
 */
using Devart.Shell;

using Devart.DbForge;

namespace Devart.DbForge.Compare.Wizards {
	public class SchemaComparisonSettingsStorage {
		protected readonly IIocContainer container;

		public IMetadataProvider SourceProvider { get; set; }
		public IMetadataProvider TargetProvider { get; set; }
		public IOptionGroup Options { get; set; }

		public SchemaComparisonSettingsStorage(IIocContainer container) {
			this.container = container;
		}

		public virtual void StoreSettings(SchemaComparison schemaComparison) {
			SourceProvider = schemaComparison.SourceProvider;
			TargetProvider = schemaComparison.TargetProvider;
			schemaComparison.Options.CopyTo(Options);
		}
	}
}
