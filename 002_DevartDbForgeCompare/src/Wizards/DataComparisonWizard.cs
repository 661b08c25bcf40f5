/*
 * Lets a user set up a data comparison, run it in a document, and synchronize its rows. The wizard
 * owns one DataComparison whose options container pairs a comparison group with a synchronization
 * group. Its pages reach that object through the Wizard property: the connections page turns
 * destinations into metadata providers, and the mapping page stores the checked tables as the
 * table filter. On execute the wizard creates a .dcomp document if it has none, hands it the
 * comparison, starts it and clears the controller's pending stages. Afterwards it opens a window
 * when the run succeeded. The synchronization wizard registers an output page and an options page,
 * and both edit the options of the synchronization it holds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Devart.DbForge.Compare.CommandLineSettingsEditor;
using Devart.DbForge.Compare.ConsoleMode;
using Devart.DbForge.Compare.DataComparison;
using Devart.DbForge.Controls;
using Devart.DbForge.UI.CommandLineSettingsEditor;
using Devart.DbForge.Wizards;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.UI;

namespace Devart.DbForge.Compare
{
	/// <summary>
	/// Option group for the comparison side; the wizard's constructor resolves it from the
	/// container.
	/// </summary>
	public class DataComparisonOptionGroup : OptionGroup
	{
		/// <summary>
		/// Persistent and DefaultValue(false) mark it for saving and as unset by default; the
		/// Description text shows in the options grid.
		/// </summary>
		[Persistent, DefaultValue(false), Description("Compare text values without regard to letter case.")]
		public bool IgnoreCase { get; set; }
	}

	/// <summary>
	/// Adds no members; it is a separate type so the container can resolve the synchronization
	/// group of a data comparison apart from the schema one.
	/// </summary>
	public class DataSynchronizationOptionGroup : SchemaSynchronizationOptionGroup
	{
	}
}

namespace Devart.DbForge.Compare.Wizards
{
	/// <summary>
	/// Resolved from the container by the wizard, which resets CompareOperations after each run.
	/// </summary>
	public class DataComparisonWizardController
	{
		public DataComparisonWizardController(IIocContainer container)
		{
		}

		/// <summary>
		/// The stages the next comparison must run again; cleared when it has run.
		/// </summary>
		public CompareOperationType CompareOperations { get; set; } = CompareOperationType.Compare;
	}

	/// <summary>
	/// Configures a data comparison and runs it in a .dcomp document.
	/// </summary>
	public class DataComparisonWizard : DbForgeWizard
	{
		/// <summary>
		/// Builds the comparison at construction, so pages and SaveAsCommandLine can read
		/// Comparison and its options before any page state is saved.
		/// </summary>
		public DataComparisonWizard(IIocContainer container) : base(container)
		{
			Controller = container.Resolve<DataComparisonWizardController>();
			Caption = CompareSR.DataComparisonWizardNewCaption;
			actionText = CompareSR.Comparison_StartText;
			// The container's first argument is built from the comparison option group and the
			// second from the synchronization group; later code reads them back as
			// ComparisonOptions and SynchronizationOptions.
			Comparison = new DataComparison.DataComparison
			{
				Options = new ComparisonOptionsContainer(SchemaComparisonOptions.FromOptions(container.Resolve<DataComparisonOptionGroup>()), SchemaComparisonOptions.FromOptions(container.Resolve<DataSynchronizationOptionGroup>()))
			};
		}

		public DataComparisonWizardController Controller { get; }

		public DataComparison.DataComparison Comparison { get; set; }

		public DataComparisonDocument Document { get; set; }

		protected override void RegisterPages()
		{
		}

		/// <summary>
		/// Opens the command-line settings editor for this comparison; a saved document gives its
		/// file and options as the defaults.
		/// </summary>
		public override void SaveAsCommandLine()
		{
			// Initialized for data comparison before its option group is handed to the parameters
			// as the report options.
			var report = Container.Resolve<ComparisonReportFormatHelper>();
			report.Initialize(ComparisonType.DataComparison);
			// True only for a document that exists and has been saved; then the document's own
			// options become the defaults and its file name becomes CompFile, otherwise both stay
			// null.
			var saved = Document != null && !Document.IsNew;
			var options = (ComparisonOptionsContainer)Comparison.Options;
			// Decides SyncFile: with SynchronizeType.None, SyncFile is null; with any other type
			// it is the stored SynchronizationFileName.
			var synchronizeType = options.GetValue<SynchronizeType>("SynchronizeType");
			var parameters = new CompareCommandLineParameters
			{
				ComparisonType = ComparisonType.DataComparison,
				DefaultComparisonOptions = saved ? ((ComparisonOptionsContainer)Document.Comparison.Options).ComparisonOptions : null,
				DefaultSynchronizationOptions = saved ? ((ComparisonOptionsContainer)Document.Comparison.Options).SynchronizationOptions : null,
				ComparisonOptions = options.ComparisonOptions,
				SynchronizationOptions = options.SynchronizationOptions,
				SyncFile = synchronizeType != SynchronizeType.None ? options.GetValue<string>("SynchronizationFileName") : null,
				SynchronizeType = synchronizeType,
				CompFile = saved ? Document.FileName : null,
				ReportOptionGroup = report.OptionGroup,
				SourceProvider = Comparison.SourceProvider,
				TargetProvider = Comparison.TargetProvider
			};
			// The using block disposes the form once the modal dialog closes; the dialog is owned
			// by the wizard's window.
			using (var editor = new CmdSettingsEditorForm(new ComparisonCmdEditorBuilder(Container, parameters).EditorModel, 1831, UISR.DataComparison))
				editor.ShowDialog(Window);
		}

		/// <summary>
		/// Only the connections page is checked; every other page id passes. The error is skipped
		/// when no message service is available, but the page is still refused.
		/// </summary>
		protected override bool IsPageValid(string pageId)
		{
			if (pageId == "PageDataComparisonConnections" && !Comparison.IsMetadataProvidersValid)
			{
				ServiceManager.Messages?.ShowError(Window, DbErrorsRes.Comparison_SelectDatasources);
				return false;
			}
			return true;
		}

		protected override void DoExecuteInternal()
		{
			// Reached only on the first run; later runs reuse the same document and replace its
			// comparison.
			if (Document == null)
			{
				// For providers named db1 and db2 this gives "db1 vs db2", from which
				// GenerateNextMoniker makes a name with the .dcomp extension.
				var name = Comparison.SourceProvider.DisplayName + " vs " + Comparison.TargetProvider.DisplayName;
				Document = (DataComparisonDocument)ServiceManager.Documents.CreateDocument(DocumentUtils.GenerateNextMoniker(name, ".dcomp"), new DocumentData { View = "Compare" });
				// Marks the new document as modified, because it exists only in memory until
				// saved.
				Document.SetModified(true);
			}
			Document.Comparison = Comparison;
			// Assigning the comparison first means the document runs the settings chosen in this
			// wizard.
			Document.StartComparison(true);
			// Cleared after the run was started, so the controller shows nothing left to
			// recompare.
			Controller.CompareOperations = CompareOperationType.None;
		}

		protected override void AfterWork(bool success)
		{
			// Opens a window only after success and only when the document has none yet, so
			// running again does not open a second window. Nothing opens when there is no window
			// service.
			if (success && Document != null && Document.Window == null)
				ServiceManager.Windows?.CreateDocumentWindow(Document);
		}
	}

	/// <summary>
	/// Source and target connections and databases of a data comparison.
	/// </summary>
	public class DataComparisonConnectionsPage : WizardPage
	{
		/// <summary>
		/// The control is limited to SupportedTypes, which subclasses may widen.
		/// </summary>
		public DataComparisonConnectionsPage(IWizard wizard) : base(wizard)
		{
			SourceTargetControl = new SourceTargetControl(SupportedTypes) { Dock = DockStyle.Fill };
			Controls.Add(SourceTargetControl);
		}

		public SourceTargetControl SourceTargetControl { get; }

		/// <summary>
		/// Requires the page to be hosted by a DataComparisonWizard; any other wizard makes the
		/// cast throw.
		/// </summary>
		private DataComparison.DataComparison Comparison => ((DataComparisonWizard)Wizard).Comparison;

		protected virtual StorageTypes SupportedTypes => StorageTypes.Database;

		protected virtual IMetadataProvider CreateMetadataProvider(IDestination destination)
		{
			// Returns null when the destination carries no connection, which leaves that side of
			// the comparison without a provider.
			var connection = (global::Devart.DbForge.Data.IDataConnectionSupport)destination.GetProperty(DestinationProperty.Connection);
			// Always builds a new database provider named by the connection's ToString, taking its
			// schema from the destination.
			return connection == null ? null : new DatabaseMetadataProvider(connection.ToString(), connection) { SchemaName = (string)destination.GetProperty(DestinationProperty.SchemaName) };
		}

		/// <summary>
		/// Writes a provider's metadata and schema name into a destination; the connection is
		/// copied only from database providers.
		/// </summary>
		protected virtual void UpdateMetadataProvider(IDestination destination, IMetadataProvider provider)
		{
			destination.SetProperty(DestinationProperty.Metadata, provider);
			destination.SetProperty(DestinationProperty.SchemaName, provider.SchemaName);
			if (provider is DatabaseMetadataProvider database)
				destination.SetProperty(DestinationProperty.Connection, database.Connection);
		}

		protected virtual void UpdateScriptFolderProvider(ScriptFolderMetadataProvider provider, IDestination destination)
		{
			provider.FolderPath = (string)destination.GetProperty(DestinationProperty.FolderPath);
		}

		protected override void LoadStateInternal(bool reload)
		{
			// Pairs each side's provider with the setter for the matching control destination; a
			// null provider leaves that side of the control as it was.
			foreach (var (provider, setter) in new (IMetadataProvider, Action<IDestination>)[] { (Comparison.SourceProvider, d => SourceTargetControl.SourceDestination = d), (Comparison.TargetProvider, d => SourceTargetControl.TargetDestination = d) })
				if (provider != null)
				{
					var destination = new Destination(provider.Type);
					UpdateMetadataProvider(destination, provider);
					setter(destination);
				}
		}

		public override void SaveState()
		{
			// Rebuilds both providers from the current destinations on every save, so each
			// provider object is new.
			Comparison.SourceProvider = CreateMetadataProvider(SourceTargetControl.SourceDestination);
			Comparison.TargetProvider = CreateMetadataProvider(SourceTargetControl.TargetDestination);
		}
	}

	public class DataComparisonOptionsPage : OptionsGridPage
	{
		public DataComparisonOptionsPage(IWizard wizard) : base(wizard)
		{
		}

		/// <summary>
		/// Shows only the comparison half of the container; the synchronization half is edited by
		/// the synchronization wizard.
		/// </summary>
		protected override IOptionGroup Options => ((ComparisonOptionsContainer)((DataComparisonWizard)Wizard).Comparison.Options).ComparisonOptions;
	}

	/// <summary>
	/// The tables to compare: those both sides have, each with its key columns.
	/// </summary>
	public class DataComparisonMappingPage : WizardPage
	{
		/// <summary>
		/// CheckOnClick toggles a table with a single click instead of the default
		/// select-then-click.
		/// </summary>
		private readonly CheckedListBox tables = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };

		public DataComparisonMappingPage(IWizard wizard) : base(wizard)
		{
			Controls.Add(tables);
		}

		private DataComparison.DataComparison Comparison => ((DataComparisonWizard)Wizard).Comparison;

		protected override void LoadStateInternal(bool reload)
		{
			// Cleared first so that reloading does not list the tables twice.
			tables.Items.Clear();
			// A table is checked when there is no filter or the filter names it. For common tables
			// A and B with filter [A], A is checked and B is not.
			foreach (var table in Comparison.ReadCommonTables())
				tables.Items.Add(table, Comparison.TableFilter == null || Comparison.TableFilter.Contains(table));
		}

		public override void SaveState()
		{
			// Unchecking everything stores an empty list, not null, so the next load shows every
			// table unchecked. Cast<string> throws if any item is not a string.
			Comparison.TableFilter = tables.CheckedItems.Cast<string>().ToList();
		}
	}

	/// <summary>
	/// Synchronizes the rows of a data comparison's target with its source.
	/// </summary>
	public class DataSynchronizationWizard : SynchronizationWizardBase
	{
		/// <summary>
		/// Holds the base type; Synchronization casts it back, so a value of any other
		/// DatabaseSynchronization type makes that getter throw.
		/// </summary>
		protected DatabaseSynchronization databaseSynchronization;

		public DataSynchronizationWizard(IIocContainer container) : base(container)
		{
		}

		public Data.Synchronization.DataSynchronization Synchronization
		{
			get => (Data.Synchronization.DataSynchronization)databaseSynchronization;
			set => databaseSynchronization = value;
		}

		public string DocumentFileName { get; set; }

		public override DatabaseSynchronization CurrentSynchronization => databaseSynchronization;

		protected virtual Type OutputPage => typeof(Devart.DbForge.UI.DataSynchronizationOutputPage);

		protected virtual Type OptionsPage => typeof(DataSynchronizationOptionsPage);

		protected IOptionGroup Options => databaseSynchronization.Options;

		/// <summary>
		/// True for any non-empty DocumentFileName, which SavedDocumentFilePath then returns
		/// unchanged.
		/// </summary>
		protected bool FromSavedDocument => !string.IsNullOrEmpty(DocumentFileName);

		protected string SavedDocumentFilePath => DocumentFileName;

		/// <summary>
		/// With DocumentBaseName null this is synchronization.sql in the application documents
		/// directory; otherwise it is that base name plus .sql.
		/// </summary>
		protected string DefaultSynchronizationFilePath => System.IO.Path.Combine(Devart.Shell.Common.Utils.RegUtils.GetApplicationDocumentsDirectory(false), (databaseSynchronization.DocumentBaseName ?? "synchronization") + ".sql");

		/// <summary>
		/// Registers the output page before the options page; both page types come from virtual
		/// properties, so subclasses can swap them.
		/// </summary>
		protected override void RegisterPages()
		{
			RegisterPage(OutputPage, "PageSynchronizationOutput", CompareSR.SynchronizationOutputPageCaption, CompareSR.SynchronizationOutputPageDescription, null);
			RegisterPage(OptionsPage, "PageSynchronizationOptions", CompareSR.SynchronizationOptionsPageCaption, CompareSR.SynchronizationOptionsPageDescription, null);
		}
	}
}
