/*
 * Supplies the pages of the schema comparison wizard and a memento for comparing the wizard's
 * settings. The source/target page caches one metadata provider per destination and drops the
 * cache whenever the control reports a destination change. On save it writes both providers and a
 * one-entry schema map into the wizard's SchemaComparison. The options page shows the comparison
 * options in a property grid. The mapping page lists and edits the map, then copies the first
 * mapped target schema onto the target provider. Pages find the comparison by casting Wizard to
 * SchemaComparisonWizard, so they work only under that wizard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Devart.DbForge.Controls;
using Devart.DbForge.Data;
using Devart.Shell;
using Devart.Shell.UI;

namespace Devart.DbForge.Compare.Wizards
{
	public interface ISchemaComparisonWizard
	{
		void SaveArgumentsFile(string fileName);
	}

	/// <summary>
	/// A comparison's setup at one moment; two are equal when the same providers, option values,
	/// filter and schema mapping were chosen.
	/// </summary>
	public class SchemaComparisonWizardMemento
	{
		/// <summary>
		/// The container argument is not kept; every property starts null.
		/// </summary>
		public SchemaComparisonWizardMemento(IIocContainer container)
		{
		}

		public IMetadataProvider SourceProvider { get; set; }
		public IMetadataProvider TargetProvider { get; set; }
		public IOptionGroup Options { get; set; }
		public object ObjectTypeFilter { get; set; }
		public SchemaComparisonObjectMapper Mapper { get; set; }
		public ISchemaMappingData SchemaMapping { get; set; }

		public override bool Equals(object obj)
		{
			// Providers count as equal only when they are the same objects, because == on
			// interface types compares references. Options, filter and mapping use object.Equals;
			// Mapper is not compared.
			return obj is SchemaComparisonWizardMemento other && SourceProvider == other.SourceProvider && TargetProvider == other.TargetProvider
				&& Equals(Options, other.Options) && Equals(ObjectTypeFilter, other.ObjectTypeFilter) && Equals(SchemaMapping, other.SchemaMapping);
		}

		/// <summary>
		/// Hashes only SourceProvider, which Equals also compares by reference, so equal mementos
		/// get equal hashes; a null source gives 0.
		/// </summary>
		public override int GetHashCode() => SourceProvider?.GetHashCode() ?? 0;
	}

	/// <summary>
	/// Source and target of a schema comparison; the providers are built from the chosen destinations.
	/// </summary>
	public class SchemaComparisonSourceTargetPage : WizardPage
	{
		/// <summary>
		/// Keyed by destination object, so an unchanged destination keeps returning the same
		/// provider instance.
		/// </summary>
		private readonly Dictionary<IDestination, IMetadataProvider> providers = new Dictionary<IDestination, IMetadataProvider>();

		public SchemaComparisonSourceTargetPage(IWizard wizard) : base(wizard)
		{
			SourceTargetControl = new SourceTargetControl(SupportedTypes) { Dock = DockStyle.Fill };
			// Any destination change empties the whole cache, so the next GetProvider builds fresh
			// providers for both sides.
			SourceTargetControl.DestinationChanged += (s, e) => providers.Clear();
			Controls.Add(SourceTargetControl);
			// Stores this page on the wizard under that key.
			wizard.SetProperty("PageSchemaComparisonSourceTarget", this);
		}

		public SourceTargetControl SourceTargetControl { get; }

		protected SchemaComparison Comparison => ((SchemaComparisonWizard)Wizard).SchemaComparison;

		protected virtual StorageTypes SupportedTypes => StorageTypes.Database;

		/// <summary>
		/// Both sides name a database of a connection, or an existing folder.
		/// </summary>
		public bool IsPageValid => IsComplete(SourceTargetControl.SourceDestination) && IsComplete(SourceTargetControl.TargetDestination);

		/// <summary>
		/// Database destinations need a connection and a non-empty schema name. Any other type
		/// needs an existing folder; Directory.Exists returns false for a null path.
		/// </summary>
		private static bool IsComplete(IDestination d)
		{
			if (d.Type == StorageTypes.Database)
				return d.GetProperty(DestinationProperty.Connection) != null && !string.IsNullOrEmpty((string)d.GetProperty(DestinationProperty.SchemaName));
			return System.IO.Directory.Exists((string)d.GetProperty(DestinationProperty.FolderPath));
		}

		/// <summary>
		/// The provider of a destination; the same one while the destination is unchanged.
		/// </summary>
		public IMetadataProvider GetProvider(IDestination destination)
		{
			// Incomplete destinations give null, and SaveState then stores a null provider for
			// that side.
			if (!IsComplete(destination))
				return null;
			// Builds and caches a provider on first use. A cached folder provider is refreshed
			// from the destination, since its path or schema may have been edited; a cached
			// database provider is returned as is.
			if (!providers.TryGetValue(destination, out var provider))
				providers[destination] = provider = CreateMetadataProvider(destination);
			else if (provider is ScriptFolderMetadataProvider folder)
				UpdateScriptFolderProvider(folder, destination);
			return provider;
		}

		protected virtual IMetadataProvider CreateMetadataProvider(IDestination destination)
		{
			if (destination.Type == StorageTypes.Database)
			{
				var connection = (global::Devart.DbForge.Data.IDataConnectionSupport)destination.GetProperty(DestinationProperty.Connection);
				// The connection is known to be non-null when called through GetProvider, since
				// IsComplete checked it.
				return new DatabaseMetadataProvider(connection.ToString(), connection) { SchemaName = (string)destination.GetProperty(DestinationProperty.SchemaName) };
			}
			// Every non-database type is treated as a script folder.
			var provider = new ScriptFolderMetadataProvider();
			UpdateScriptFolderProvider(provider, destination);
			return provider;
		}

		/// <summary>
		/// Writes a provider's settings back into the destination that shows it.
		/// </summary>
		protected virtual void UpdateMetadataProvider(StorageTypes type, IDestination destination, IMetadataProvider provider)
		{
			destination.SetProperty(DestinationProperty.Metadata, provider);
			destination.SetProperty(DestinationProperty.SchemaName, provider.SchemaName);
		}

		/// <summary>
		/// Copies both the folder path and the schema name, so the refresh in GetProvider picks up
		/// either edit.
		/// </summary>
		protected virtual void UpdateScriptFolderProvider(ScriptFolderMetadataProvider provider, IDestination destination)
		{
			provider.FolderPath = (string)destination.GetProperty(DestinationProperty.FolderPath);
			provider.SchemaName = (string)destination.GetProperty(DestinationProperty.SchemaName);
		}

		/// <summary>
		/// An edited comparison shows its providers again.
		/// </summary>
		protected override void LoadStateInternal(bool reload)
		{
			// A side with no provider yields a null destination, and ?? then keeps the control's
			// current one.
			SourceTargetControl.SourceDestination = ToDestination(Comparison.SourceProvider) ?? SourceTargetControl.SourceDestination;
			SourceTargetControl.TargetDestination = ToDestination(Comparison.TargetProvider) ?? SourceTargetControl.TargetDestination;
		}

		private IDestination ToDestination(IMetadataProvider provider)
		{
			if (provider == null)
				return null;
			// Sets the connection or folder path according to the provider's kind, then the
			// metadata and schema name.
			var destination = new Destination(provider.Type);
			if (provider is DatabaseMetadataProvider database)
				destination.SetProperty(DestinationProperty.Connection, database.Connection);
			if (provider is ScriptFolderMetadataProvider folder)
				destination.SetProperty(DestinationProperty.FolderPath, folder.FolderPath);
			UpdateMetadataProvider(provider.Type, destination, provider);
			// Caching the provider under the new destination lets GetProvider hand back this same
			// object, unless a destination change clears the cache first.
			providers[destination] = provider;
			return destination;
		}

		public override void SaveState()
		{
			Comparison.SourceProvider = GetProvider(SourceTargetControl.SourceDestination);
			Comparison.TargetProvider = GetProvider(SourceTargetControl.TargetDestination);
			// Runs only when the comparison supports schema mapping and both sides have providers.
			if (Comparison is ISchemaMappingProvider mapping && Comparison.SourceProvider != null && Comparison.TargetProvider != null)
			{
				// Replaces the whole map, so rows edited earlier on the mapping page are dropped.
				var map = mapping.SchemaMapping.MappingData.SchemasMap;
				map.Clear();
				// A null source schema is keyed as "". For source schema dbo and target schema
				// sales, the map becomes { dbo: [sales] }.
				map[Comparison.SourceProvider.SchemaName ?? ""] = new List<SchemaMappingObject> { new SchemaMappingObject { TargetSchema = Comparison.TargetProvider.SchemaName } };
			}
		}
	}

	/// <summary>
	/// The comparison options in a property grid.
	/// </summary>
	public class SchemaComparisonOptionsPage : WizardPage
	{
		private readonly PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };

		public SchemaComparisonOptionsPage(IWizard wizard) : base(wizard)
		{
			Controls.Add(grid);
		}

		/// <summary>
		/// False by default, which hides the grid's help panel; subclasses may turn it on.
		/// </summary>
		protected virtual bool ShowDescriptions => false;

		protected virtual string OptionsId => null;

		protected override void LoadStateInternal(bool reload)
		{
			grid.HelpVisible = ShowDescriptions;
			var options = ((SchemaComparisonWizard)Wizard).SchemaComparison.Options;
			// A container shows only its comparison options; any other options object is shown
			// whole.
			grid.SelectedObject = options is ComparisonOptionsContainer container ? container.ComparisonOptions : options;
		}
	}

	/// <summary>
	/// Which target schema each source schema is compared with.
	/// </summary>
	public class SchemaComparisonTableMappingPage : WizardPage
	{
		/// <summary>
		/// AllowUserToAddRows is off, so the rows come only from the mapping.
		/// </summary>
		private readonly DataGridView grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };

		public SchemaComparisonTableMappingPage(IWizard wizard) : base(wizard)
		{
			grid.Columns.Add("Source", "Source schema");
			grid.Columns.Add("Target", "Target schema");
			// Only the target column can be edited; the source schemas are fixed by the map.
			grid.Columns[0].ReadOnly = true;
			Controls.Add(grid);
			wizard.SetProperty("PageSchemaComparisonMapping", this);
		}

		/// <summary>
		/// Null when the comparison does not support schema mapping; loading then shows an empty
		/// grid and saving does nothing.
		/// </summary>
		private ISchemaMappingData Mapping => (((SchemaComparisonWizard)Wizard).SchemaComparison as ISchemaMappingProvider)?.SchemaMapping.MappingData;

		protected override void LoadStateInternal(bool reload)
		{
			grid.Rows.Clear();
			// Adds one row per source/target pair, so a source mapped to two targets shows twice.
			foreach (var pair in Mapping?.SchemasMap ?? new Dictionary<string, IList<SchemaMappingObject>>())
				foreach (var target in pair.Value)
					grid.Rows.Add(pair.Key, target.TargetSchema);
		}

		public override void SaveState()
		{
			if (Mapping == null)
				return;
			// Commits the cell still being edited, so its value is read below.
			grid.EndEdit();
			Mapping.SchemasMap.Clear();
			foreach (DataGridViewRow row in grid.Rows)
			{
				var source = (string)row.Cells[0].Value;
				// Rows with a null source or an empty target are skipped and drop out of the map.
				if (source == null || string.IsNullOrEmpty((string)row.Cells[1].Value))
					continue;
				// Rows that share a source append to the same list instead of replacing it.
				if (!Mapping.SchemasMap.TryGetValue(source, out var targets))
					Mapping.SchemasMap[source] = targets = new List<SchemaMappingObject>();
				targets.Add(new SchemaMappingObject { TargetSchema = (string)row.Cells[1].Value });
			}
			var comparison = ((SchemaComparisonWizard)Wizard).SchemaComparison;
			// On an empty map FirstOrDefault returns a pair whose Value is null, which the check
			// below catches.
			var first = Mapping.SchemasMap.FirstOrDefault();
			// The target provider takes the first target of the first entry the map enumerates.
			if (comparison.TargetProvider != null && first.Value != null && first.Value.Count > 0)
				comparison.TargetProvider.SchemaName = first.Value[0].TargetSchema;
		}

		/// <summary>
		/// Lets go of the grid's edits when the wizard hands the comparison on.
		/// </summary>
		public void Unsubscribe()
		{
			// Drops any pending cell edit without writing it to the mapping.
			grid.CancelEdit();
		}
	}
}
