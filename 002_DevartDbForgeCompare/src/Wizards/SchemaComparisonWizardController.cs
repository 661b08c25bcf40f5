/*
 * Tracks which compare operations the wizard's comparison needs and builds command-line parameters
 * from it. After Initialize, the wizard calls UpdateCompareChanges, which checks the comparison
 * against the settings stored at the previous validation, and then StoreSettings replaces those
 * stored settings. This class only adds operation flags, starting from Compare, FilterOut and
 * Mapping. SaveAsCommandLine shows the parameters in an editor dialog and SaveArgumentsFile writes
 * them to a file.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Devart.DbForge.Compare.CommandLineSettingsEditor;
using Devart.DbForge.Compare.ConsoleMode;
using Devart.DbForge.Compare.Specifics;
using Devart.DbForge.UI.CommandLineSettingsEditor;
using Devart.DbForge.Utils;
using Devart.Shell;
using Devart.Shell.Common.Utils;

namespace Devart.DbForge.Compare.Wizards {
	public class SchemaComparisonWizardController {
		private IIocContainer container;
		private IWizard wizard;
		private IWin32Window window;
		private IMessageService messageService;
		private SchemaComparisonSettingsStorage comparisonSettingsStorage;
		/// <summary>
		/// Starts with all three operations set; nothing in this class clears any of them.
		/// </summary>
		private CompareOperationType compareOperations = CompareOperationType.Compare | CompareOperationType.FilterOut | CompareOperationType.Mapping;


		/// <summary>
		/// The settings storage is resolved and given options here, before Initialize; until the
		/// first StoreSettings its providers are null, which UpdateCompareChanges treats as
		/// unchanged.
		/// </summary>
		public SchemaComparisonWizardController(IIocContainer container) {
			this.container = container;
			comparisonSettingsStorage = container.Resolve<SchemaComparisonSettingsStorage>();
			InitializeStorage();
		}

		public void Initialize(IWizard wizard, IWin32Window window, IMessageService messageService) {
			this.wizard = wizard;
			this.window = window;
			this.messageService = messageService;
		}

		public CompareOperationType CompareOperations {
			get { return compareOperations; }
			set { compareOperations = value; }
		}

		protected SchemaComparisonSettingsStorage ComparisonSettingsStorage {
			get { return comparisonSettingsStorage; }
		}

		/// <summary>
		/// Subclasses may supply another options group; one must exist before StoreSettings copies
		/// into it.
		/// </summary>
		protected virtual void InitializeStorage() {
			comparisonSettingsStorage.Options = new SchemaComparisonOptions(container);
		}

		public void StoreSettings(SchemaComparison schemaComparison) {
			comparisonSettingsStorage.StoreSettings(schemaComparison);
		}

		/// <summary>
		/// Compare is added when a stored provider was replaced by a different instance (a
		/// reference check), when the mapper has no objects or mapping is not done, or when
		/// describing was cancelled. Null stored providers never count as a change.
		/// </summary>
		public virtual void UpdateCompareChanges(SchemaComparison schemaComparison) {
			IOptionGroup wizardOptions = schemaComparison.Options;
			IOptionGroup etalonOptions = comparisonSettingsStorage.Options;
			IMetadataProvider oldSource = comparisonSettingsStorage.SourceProvider;
			IMetadataProvider oldTarget = comparisonSettingsStorage.TargetProvider;

			if (oldSource != null && schemaComparison.SourceProvider != oldSource
				|| oldTarget != null && schemaComparison.TargetProvider != oldTarget
				|| schemaComparison.Mapper.ComparisonObjects == null
				|| schemaComparison.Mapper.ComparisonObjects.Count <= 0
				|| !schemaComparison.Mapper.MappingDone
				|| schemaComparison.Describer != null
				&& schemaComparison.Describer.Canceled)
			{
				CompareOperations |= CompareOperationType.Compare;
			}
			CompareOperations |= UpdateCompareOperations(schemaComparison, etalonOptions, wizardOptions);
		}

		/// <summary>
		/// Starts from the current flags and adds FilterOut and Mapping when IgnoreCase or
		/// MappingIgnoreCase differs from the stored options. Example: stored IgnoreCase true,
		/// wizard value false, so FilterOut and Mapping are added.
		/// </summary>
		public virtual CompareOperationType UpdateCompareOperations(SchemaComparison schemaComparison,
			IOptionGroup etalonOptions, IOptionGroup wizardOptions)
		{
			CompareOperationType updateComparison = CompareOperations;
			bool ignoreCaseChanged = OptionIsChanged<bool>("IgnoreCase", etalonOptions, wizardOptions);
			bool mappingIgnoreCaseChanged = OptionIsChanged<bool>("MappingIgnoreCase", etalonOptions, wizardOptions);
			if (ignoreCaseChanged || mappingIgnoreCaseChanged)
				updateComparison |= (CompareOperationType.FilterOut | CompareOperationType.Mapping);
			return updateComparison;
		}

		public void SaveAsCommandLine(ComparisonDocument<SchemaComparisonObject> document,
			SchemaComparison schemaComparison, IMetadataProvider sourceProvider, IMetadataProvider targetProvider)
		{
			var parameters = CreateComparisonCmdParameters(document, schemaComparison, sourceProvider, targetProvider);
			var editorModel = container.Resolve<ComparisonCmdEditorBuilder>(container, parameters).EditorModel;
			// The editor form is disposed once the modal dialog closes.
			using (var editor = new CmdSettingsEditorForm(editorModel, 1830, UISR.SchemaComparison)) {
				editor.ShowDialog(window);
			}
		}

		public void SaveArgumentsFile(string fileName, ComparisonDocument<SchemaComparisonObject> document,
			SchemaComparison schemaComparison, IMetadataProvider sourceProvider, IMetadataProvider targetProvider)
		{
			var parameters = CreateComparisonCmdParameters(document, schemaComparison, sourceProvider, targetProvider);
			var builder = container.Resolve<ComparisonCmdEditorBuilder>(container, parameters);
			var model = (ComparisonCmdEditorModel)builder.EditorModel.BuilderModel;
			// Overwrites the file; Encoding.UTF8 writes a byte order mark first.
			File.WriteAllText(fileName, model.GetParametersText(), Encoding.UTF8);
		}

		/// <summary>
		/// Support is checked only on the first group, and values are unboxed to T and compared
		/// with Equals.
		/// </summary>
		protected static bool OptionIsChanged<T>(string optionName, IOptionGroup options1, IOptionGroup options2) {
			bool isSupported = options1.IsOptionSupported(optionName);
			if (!isSupported)
				return false;
			T value1 = (T)options1.GetValue(optionName);
			T value2 = (T)options2.GetValue(optionName);
			return !value1.Equals(value2);
		}

		private CompareCommandLineParameters CreateComparisonCmdParameters(ComparisonDocument<SchemaComparisonObject> document,
			SchemaComparison schemaComparison, IMetadataProvider sourceProvider, IMetadataProvider targetProvider)
		{
			string currentFolder = document != null && !document.IsNew
				? Path.GetDirectoryName(document.FileName)
				: RegUtils.GetApplicationDocumentsDirectory(true);
			// Only a saved document (non-null and not new) supplies the comparison file path and
			// default options; otherwise those stay null.
			var withConfiguration = document != null && !document.IsNew;
			// Null when the comparison is not an ISchemaMappingProvider or any link in the chain
			// is null.
			var mapping = (schemaComparison as ISchemaMappingProvider)?.SchemaMapping?.MappingData?.SchemasMap;
			var reportOptionsHelper = container.Resolve<ComparisonReportFormatHelper>();
			reportOptionsHelper.Initialize(ComparisonType.Schema);
			// The sync file name is passed only when a synchronization type other than None is
			// chosen.
			var synchronizationType = schemaComparison.Options.GetValue<SynchronizeType>("SynchronizeType");
			var synchronizationFileName = schemaComparison.Options.GetValue<string>("SynchronizationFileName");
			return new CompareCommandLineParameters {
				ComparisonType = ComparisonType.Schema,
				DefaultComparisonOptions = withConfiguration ? ((ComparisonOptionsContainer)document.Comparison.Options).ComparisonOptions : null,
				DefaultSynchronizationOptions = withConfiguration ? ((ComparisonOptionsContainer)document.Comparison.Options).SynchronizationOptions : null,
				ComparisonOptions = ((ComparisonOptionsContainer)schemaComparison.Options).ComparisonOptions,
				SynchronizationOptions = ((ComparisonOptionsContainer)schemaComparison.Options).SynchronizationOptions,
				SyncFile = synchronizationType != DbForge.SynchronizeType.None ? synchronizationFileName : null,
				SynchronizeType = synchronizationType,
				CompFile = withConfiguration ? document.FileName : null,
				ReportOptionGroup = reportOptionsHelper.OptionGroup,
				TargetProvider = targetProvider,
				SourceProvider = sourceProvider,
				SchemasMap = mapping
			};
		}
	}
}
