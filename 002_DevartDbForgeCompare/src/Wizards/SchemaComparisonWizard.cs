/*
 * Runs a wizard that sets up a schema comparison across source/target, table mapping and options
 * pages, then starts it in a comparison document or saves it as a comparison file or command-line
 * arguments. The wizard holds the SchemaComparison it is given and disposes it with itself unless
 * DoExecuteInternal hands it to the document. A memento taken when the comparison is assigned, and
 * after each save of a new file, is compared with a fresh one to decide whether the document
 * counts as modified. Each page validation asks the controller to add the compare operations that
 * must rerun and then to store the current settings as the new reference.
 */
using Devart.DbForge.Compare.CommandLineSettingsEditor;
using Devart.DbForge.Compare.ConsoleMode;
using Devart.DbForge.Controls;
using Devart.DbForge.Data;
using Devart.DbForge.DbObjects.CommandLine;
using Devart.DbForge.UI.CommandLineSettingsEditor;
using Devart.DbForge.Utils;
using Devart.DbForge.Wizards;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.Document;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Devart.DbForge.Compare.Wizards {
	public class SchemaComparisonWizard : DbForgeWizard, ISchemaComparisonWizard {
		private const string PageSchemaComparisonSourceTarget = "PageSchemaComparisonSourceTarget";
		private const string PageSchemaComparisonOptions      = "PageSchemaComparisonOptions";
		private const string PageSchemaComparisonMapping      = "PageSchemaComparisonMapping";

		/// <summary>
		/// Storage types for which the table mapping page is skipped; see CompareWithScripts.
		/// </summary>
		private readonly StorageTypes[] notSupportedStorages = { StorageTypes.Scripts, StorageTypes.Archive };

		/// <summary>
		/// Set once the source/target page passes validation and the mapping page is forced to
		/// reload; while set and no Document exists, Abort always asks and cancels the comparison.
		/// </summary>
		private bool forceLoadPages;
		/// <summary>
		/// Name of the comparison file last saved by this wizard; a non-empty value means the
		/// comparison is persisted, and DoExecuteInternal reuses it as the document name.
		/// </summary>
		private string comparisonFileName;
		private SchemaComparison comparison;
		private SchemaComparisonTableMappingPage tableMappingPage;
		private SchemaComparisonSourceTargetPage sourceTargetPage;
		/// <summary>
		/// Reference snapshot for modification checks in DoExecuteInternal.
		/// </summary>
		private SchemaComparisonWizardMemento initialState;

		public SchemaComparisonWizard(IIocContainer container) : base(container) {
			Tracer.WriteInfoLine("SchemaComparisonWizard: Create.");

			// The controller must be initialized with this wizard, its window and the message
			// service before any page validation calls into it.
			Controller = container.Resolve<SchemaComparisonWizardController>();
			Controller.Initialize(this, Window, ServiceManager.Messages);

			Caption = CompareSR.SchemaComparisonWizardNewCaption;
			actionText = CompareSR.Comparison_StartText;
			Name = nameof(SchemaComparisonWizard);
			HeaderImageId = 1830;
			this.MinimalSizeCorrection = new Point(190, 14);
		}

		public SchemaComparisonWizardController Controller { get; private set; }

		public SchemaComparison SchemaComparison {
			get => comparison;
			// Can be assigned only once; a second assignment throws. The initial memento is taken
			// here, so the comparison must already expose its Options and Mapper, which
			// CreateMemento reads.
			set {
				if (comparison != null)
					throw new InvalidOperationException();
				comparison = value;
				initialState = CreateMemento();
			}
		}

		public SchemaSynchronization SchemaSynchronization { get; set; }

		public ComparisonDocument<SchemaComparisonObject> Document { get; set; }


		public override bool Sizable => true;

		protected override bool AllowSaveDocument => true;

		/// <summary>
		/// While describing is running, or after the mapping page was forced to load with no
		/// document yet, the user is always asked and the comparison is cancelled before the base
		/// abort. Otherwise the question is asked only when the wizard is modified.
		/// </summary>
		protected override void Abort(bool closing) {
			if (IsDescribing || forceLoadPages && Document == null) {
				if (ServiceManager.Messages.AskQuestion(Window, DbStringsRes.AbortWizard)) {
					comparison.Cancel();
					base.Abort(closing);
				}
			}
			else {
				if (!Modified || ServiceManager.Messages.AskQuestion(Window, DbStringsRes.AbortWizard))
					Abort();
			}
		}

		/// <summary>
		/// Prefers the synchronization's options when a synchronization is set. A
		/// ComparisonOptionsContainer is unwrapped to its SynchronizationOptions; any other group
		/// is returned as is, and a null group throws ArgumentException.
		/// </summary>
		internal protected virtual IOptionGroup GetSynchronizationOptions() {
			var resultOptions = SchemaSynchronization != null ? SchemaSynchronization.Options : SchemaComparison.Options;
			if (resultOptions == null)
				throw new ArgumentException("Options cannot be null");
			return resultOptions is ComparisonOptionsContainer container ? container.SynchronizationOptions : resultOptions;
		}

		#region Wizard

		/// <summary>
		/// The Action button is presented as saving arguments; every other button gets null here.
		/// </summary>
		protected override string GetButtonHint(WizardButtons wizardButton) {
			if (wizardButton == WizardButtons.Action)
				return CompareSR.SaveArgumentsHint;
			return null;
		}

		protected override string GetButtonText(WizardButtons wizardButton) {
			if (wizardButton == WizardButtons.Action)
				return CompareSR.SaveArguments;
			return null;
		}

		/// <summary>
		/// With an open Document, a fresh copy of the comparison is placed in the document and
		/// saved. Without one, a temporary document wraps the wizard's own comparison, is saved and
		/// then closed.
		/// </summary>
		protected override void SaveDocument() {
			SaveAndCheckPage();
			if (Document != null) {
				var newComparison = (DatabaseComparison)Container.Resolve<ISchemaComparison>();
				SchemaComparison.CopyTo(newComparison);
				// Kept so it can be disposed after a successful save or put back after a failed
				// one, so the document never ends up holding a disposed comparison.
				var oldComparison = Document.Comparison;
				Document.Comparison = newComparison;
				if (ServiceManager.Documents.SaveDocument(Document)) {
					comparisonFileName = Document.Name;
					oldComparison.Dispose();
				}
				else {
					Document.Comparison = oldComparison;
					newComparison.Dispose();
				}
			}
			else {
				// In this branch Document is null, so with no file saved yet the base name is
				// generated from the comparison's provider specifics; otherwise it is the saved
				// file name without its extension.
				var sourceName = comparisonFileName;
				if (string.IsNullOrEmpty(sourceName))
					sourceName = Document != null
						? Path.GetFileNameWithoutExtension(Document.FileName)
						: comparison.ProviderSpecifics.GenerateComparisonFileName(SchemaComparison);
				else
					sourceName = Path.GetFileNameWithoutExtension(sourceName);
				using (var doc = CreateComparisonDocument(sourceName)) {
					doc.Comparison = SchemaComparison;
					if (!string.IsNullOrEmpty(comparisonFileName))
						doc.Name = doc.FileName = comparisonFileName;
					else if (Document != null)
						doc.Name = doc.FileName = Document.FileName;
					// Only a successful save records the file name and takes a new memento, so
					// later modification checks compare against what was written.
					if (ServiceManager.Documents.SaveDocument(doc)) {
						comparisonFileName = doc.Name;
						initialState = CreateMemento();
					}
					// Closed whether or not the save succeeded, without prompting the user.
					ServiceManager.Documents.CloseDocument(doc, SaveOptions.SaveChangesNoUI);
				}
			}
		}

		/// <summary>
		/// Always true here, and the setter ignores values, so DoExecuteInternal always forces a
		/// full comparison start unless a subclass overrides this.
		/// </summary>
		public virtual bool NeedDescribe {
			get { return true; }
			set { }
		}

		public SchemaComparisonObject SelectedObject { get; set; }

		protected virtual bool SupportsMapping => false;


		/// <summary>
		/// False when there is no comparison or no describer; true only while a describer exists
		/// and has not finished.
		/// </summary>
		private bool IsDescribing {
			get {
				return SchemaComparison != null && SchemaComparison.Describer != null && !SchemaComparison.Describer.IsDone;
			}
		}

		/// <summary>
		/// Providers are built from the source/target page's current destinations rather than taken
		/// from SchemaComparison.
		/// </summary>
		public override void SaveAsCommandLine() {
			GetProviders(out var sourceProvider, out var targetProvider);
			Controller.SaveAsCommandLine(Document, SchemaComparison, sourceProvider, targetProvider);
		}

		public void SaveArgumentsFile(string fileName) {
			GetProviders(out var sourceProvider, out var targetProvider);
			Controller.SaveArgumentsFile(fileName, Document, SchemaComparison, sourceProvider, targetProvider);
		}

		/// <summary>
		/// When Next or Finish becomes enabled but either side of the source/target page uses
		/// Archive storage, both are forced back to disabled. Cancel follows the enabled state of
		/// the Action button.
		/// </summary>
		protected override void ButtonsChanged(WizardButtons buttons, bool enabled) {
			if (enabled && (buttons & (WizardButtons.Next | WizardButtons.Finish)) != 0 &&
				(sourceTargetPage?.SourceTargetControl.SourceStorageType == StorageTypes.Archive ||
				sourceTargetPage?.SourceTargetControl.TargetStorageType == StorageTypes.Archive))
				SetButtonsState(WizardButtons.Next | WizardButtons.Finish, false);
			if ((buttons & WizardButtons.Action) != 0)
				SetButtonsState(WizardButtons.Cancel, enabled);
			base.ButtonsChanged(buttons, enabled);
		}

		/// <summary>
		/// Pages are registered in the order source/target, mapping, options; CanShowPage decides
		/// which of them are visited.
		/// </summary>
		protected override void RegisterPages() {
			RegisterPage(typeof(SchemaComparisonSourceTargetPage), PageSchemaComparisonSourceTarget, CompareSR.ComparisonSourceTargetPageCaption, CompareSR.ComparisonSourceTargetPageDescription, DbHelpKeywords.SchemaComparisonSourceTargetPage);
			RegisterPage(typeof(SchemaComparisonTableMappingPage), PageSchemaComparisonMapping, CompareSR.SchemaComparisonMappingPageCaption, CompareSR.SchemaComparisonMappingPageDescription, DbHelpKeywords.SchemaComparisonMappingPage);
			RegisterPage(typeof(SchemaComparisonOptionsPage), PageSchemaComparisonOptions, CompareSR.SchemaComparisonOptionsPageCaption, CompareSR.SchemaComparisonOptionsPageDescription, DbHelpKeywords.SchemaComparisonOptionsPage);
		}

		/// <summary>
		/// Immediate execution shows no page at all.
		/// </summary>
		protected override bool CanShowPage(bool forward, string currentPageId, string candidateId) {
			if (ImmediateExecution)
				return false;
			// With a preselected object and no current page yet, the wizard opens straight on the
			// mapping page and skips every other page.
			if (SelectedObject != null && CurrentPage == null)
				return candidateId == PageSchemaComparisonMapping;
			switch (candidateId) {
				case PageSchemaComparisonSourceTarget:
					return true;
				case PageSchemaComparisonOptions:
					return true;
				case PageSchemaComparisonMapping:
					// Mapping is skipped when either side is a scripts folder or an archive.
					return !CompareWithScripts();
				default:
					return false;
			}
		}

		protected bool CompareWithScripts() {
			// False until the source/target page has been handed over through SetProperty.
			if (sourceTargetPage == null)
				return false;
			return notSupportedStorages.Contains(sourceTargetPage.SourceTargetControl.SourceDestination.Type) ||
				notSupportedStorages.Contains(sourceTargetPage.SourceTargetControl.TargetDestination.Type);
		}

		/// <summary>
		/// After the base check, every validation first updates the controller's pending operations
		/// and then stores the current settings. The order matters: UpdateCompareChanges compares
		/// against the settings stored by the previous validation, which StoreSettings then
		/// overwrites.
		/// </summary>
		protected override bool IsPageValid(string pageId) {
			if (!base.IsPageValid(pageId))
				return false;
			Controller.UpdateCompareChanges(SchemaComparison);
			Controller.StoreSettings(SchemaComparison);
			// Only validating the source/target page while it is current triggers the mapping
			// reload and the connection check.
			if (CurrentPageId == pageId && pageId == PageSchemaComparisonSourceTarget)
				return TryShowTableMappingPage();
			return true;
		}

		/// <summary>
		/// The mapping page is marked for reload and forceLoadPages is set before validation, so
		/// both stay in effect even when the check fails.
		/// </summary>
		private bool TryShowTableMappingPage() {
			ForcePagesReload(PageSchemaComparisonMapping);
			forceLoadPages = true;
			var isPageValid = ((SchemaComparisonSourceTargetPage)CurrentPage).IsPageValid && CheckConnectionsValid();
			if (!isPageValid)
				ServiceManager.Messages.ShowError(CurrentPage as IWin32Window, DbErrorsRes.Comparison_SelectDatasources);
			return isPageValid;
		}

		/// <summary>
		/// The mapping page asks for the FileMemory and Schemas steps; immediate execution goes
		/// straight to Compare.
		/// </summary>
		protected override UISequenceSteps GetUISequenceStep(string pageId) {
			if (pageId == PageSchemaComparisonMapping)
				return UISequenceSteps.FileMemory | UISequenceSteps.Schemas;
			if (ImmediateExecution)
				return UISequenceSteps.Compare;
			return base.GetUISequenceStep(pageId);
		}

		/// <summary>
		/// The name comes from the last saved file when there is one, else it is generated. Without
		/// a Document, one is created, marked new unless the comparison was saved, and always
		/// forces a start. A persisted name also becomes the new document's name and file name.
		/// </summary>
		protected override void DoExecuteInternal() {
			var documentPersisted = !string.IsNullOrEmpty(comparisonFileName);
			var name = documentPersisted ? comparisonFileName : comparison.ProviderSpecifics.GenerateComparisonFileName(SchemaComparison);
			var forceStart = false;
			if (Document == null) {
				Document = CreateComparisonDocument(documentPersisted ? Path.GetFileNameWithoutExtension(name) : name);
				Document.IsNew = !documentPersisted;
				forceStart = true;
				if (documentPersisted)
					Document.Name = Document.FileName = name;
			}
			else if (Document.IsNew && !string.Equals(Path.GetFileNameWithoutExtension(Document.FileName), name, StringComparison.Ordinal))
				Document.Name = Document.FileName = name = DocumentUtils.GenerateNextMoniker(name, ".scomp");

			// The document becomes the comparison's error provider.
			comparison.ErrorProvider = Document;
			// Modified when the current settings differ from the reference snapshot; a document
			// that is new or already modified stays modified.
			var isModified = !CreateMemento().Equals(initialState);
			Document.SetModified(Document.IsNew || Document.Modified || isModified);

			// If the document already holds a different comparison, settings are copied into it,
			// after notifying any synchronization when they changed; the wizard keeps its own
			// comparison and disposes it later.
			if (Document.Comparison != null && Document.Comparison != SchemaComparison) {
				if (isModified && Document.Synchronization != null)
					Document.Synchronization.OnComparisonChanged(Document.Comparison, SchemaComparison);
				SchemaComparison.CopyTo(Document.Comparison);
			}
			else {
				Document.Comparison = SchemaComparison;
				// The document now holds the wizard's comparison, so the field is cleared and
				// Dispose leaves it alone.
				comparison = null;
			}
			if (tableMappingPage != null)
				tableMappingPage.Unsubscribe();
			// Besides NeedDescribe, which is true by default, a start is also forced for a newly
			// created document, an empty result, or a missing or cancelled describer.
			Document.StartComparison(NeedDescribe || forceStart ||
				(Document.Comparison != null &&
				 (Document.Comparison.Result.ComparisonObjects.Count == 0 ||
				 Document.Comparison.Describer == null || Document.Comparison.Describer.Canceled)));
		}

		protected override void AfterWork(bool success) {
			base.AfterWork(success);
			// A document window is opened only on success and only if the document has none yet.
			if (success && Document != null && Document.Window == null)
				ServiceManager.Windows.CreateDocumentWindow(Document);
		}

		protected override void Dispose(bool disposing) {
			// Non-null here only when the comparison was never handed to a document in
			// DoExecuteInternal.
			if (comparison != null) {
				comparison.Clear();
				comparison.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Providers and the object type filter are kept by reference and the options are cloned,
		/// so later edits to the live options show as a difference from this snapshot. The mapper
		/// is copied only when mapping is done.
		/// </summary>
		protected virtual SchemaComparisonWizardMemento CreateMemento() {
			var memento = new SchemaComparisonWizardMemento(Container) {
				SourceProvider = SchemaComparison.SourceProvider,
				TargetProvider = SchemaComparison.TargetProvider,
				Options = (IOptionGroup)((ICloneable)SchemaComparison.Options).Clone(),
				ObjectTypeFilter = SchemaComparison.ObjectTypeFilter
			};
			if (SchemaComparison.Mapper.MappingDone) {
				memento.Mapper = Container.Resolve<SchemaComparisonObjectMapper>();
				SchemaComparison.Mapper.CopyTo(memento.Mapper);
			}
			return memento;
		}

		/// <summary>
		/// The memento's option group is assigned itself, not copied, so the comparison and the
		/// memento share it afterwards.
		/// </summary>
		public virtual void SetMemento(SchemaComparisonWizardMemento memento) {
			SchemaComparison.SourceProvider = memento.SourceProvider;
			SchemaComparison.TargetProvider = memento.TargetProvider;
			SchemaComparison.Options = memento.Options;
			SchemaComparison.ObjectTypeFilter = memento.ObjectTypeFilter;
			// The mapper is restored only when mapping is done on the comparison and was done at
			// snapshot time; the memento's mapper is set only then.
			if (SchemaComparison.Mapper.MappingDone && memento.Mapper != null)
				memento.Mapper.CopyTo(SchemaComparison.Mapper);
		}

		/// <summary>
		/// Creates a Compare-view document under the next free moniker for the name with .scomp;
		/// the result is null if the created document is not a
		/// ComparisonDocument&lt;SchemaComparisonObject&gt;.
		/// </summary>
		private ComparisonDocument<SchemaComparisonObject> CreateComparisonDocument(string name) {
			return ServiceManager.Documents.CreateDocument(DocumentUtils.GenerateNextMoniker(name, ".scomp"), new DocumentData { View = "Compare" }) as ComparisonDocument<SchemaComparisonObject>;
		}

		protected virtual bool CheckConnectionsValid() {
			return SchemaComparison.IsMetadataProvidersValid;
		}
		#endregion Wizard


		#region Properties

		/// <summary>
		/// The mapping and source/target page keys resolve to the same strings as the page ids; any
		/// other name goes to the base class.
		/// </summary>
		public override bool IsPropertySupported(string propertyName) {
			return new[] { "SourceDataConnectionSupport", "TargetDataConnectionSupport", "SourceSchema", "TargetSchema", "Comparison", "Project",
				PageSchemaComparisonMapping, nameof(PageSchemaComparisonSourceTarget), nameof(SelectedObject) }.Contains(propertyName) ||
				base.IsPropertySupported(propertyName);
		}

		/// <summary>
		/// SourceSchema, TargetSchema and Project act on SchemaComparison, so Comparison must be
		/// set first, and a schema key also needs the matching provider to exist.
		/// </summary>
		public override void SetProperty(string propertyName, object value) {
			switch (propertyName) {
				case "SourceDataConnectionSupport":
					var source = (IDataConnectionSupport)value;
					SchemaComparison.SourceProvider = new DatabaseMetadataProvider(string.Empty, source);
					break;
				case "TargetDataConnectionSupport":
					var target = (IDataConnectionSupport)value;
					SchemaComparison.TargetProvider = new DatabaseMetadataProvider(string.Empty, target);
					break;
				case "SourceSchema":
					SchemaComparison.SourceProvider.SchemaName = (string)value;
					break;
				case "Comparison":
					// Uses the one-time setter, so a second Comparison throws. The initial memento
					// is taken before SetOptionsInitialDefaults runs, so any defaults a subclass
					// sets there count as a modification.
					SchemaComparison = (SchemaComparison)value;
					SchemaComparison.StatusBarProvider = new ComparisonStatusBarProvider();
					SetOptionsInitialDefaults();
					break;
				case "TargetSchema":
					SchemaComparison.TargetProvider.SchemaName = (string)value;
					break;
				case "Project":
					// The first project fills the target while none exists; after that it replaces
					// the source.
					if (SchemaComparison.TargetProvider == null)
						SchemaComparison.TargetProvider = new ProjectMetadataProvider((IDbProject)value);
					else
						SchemaComparison.SourceProvider = new ProjectMetadataProvider((IDbProject)value);
					break;
				case nameof(Caption):
					Caption = (string)value;
					break;
				case PageSchemaComparisonMapping:
					tableMappingPage = (SchemaComparisonTableMappingPage)value;
					break;
				case nameof(PageSchemaComparisonSourceTarget):
					sourceTargetPage = (SchemaComparisonSourceTargetPage)value;
					break;
				case nameof(SelectedObject):
					SelectedObject = (SchemaComparisonObject)value;
					break;
				default:
					base.SetProperty(propertyName, value);
					break;
			}
		}

		/// <summary>
		/// Hook for subclasses; does nothing here.
		/// </summary>
		protected virtual void SetOptionsInitialDefaults() { }

		#endregion Properties

		/// <summary>
		/// Reads the registered source/target page through GetPage and asks it for a provider for
		/// each of its current destinations.
		/// </summary>
		private void GetProviders(out IMetadataProvider sourceProvider, out IMetadataProvider targetProvider) {
			var page = (SchemaComparisonSourceTargetPage)GetPage(PageSchemaComparisonSourceTarget);
			IDestination sourceDest = page.SourceTargetControl.SourceDestination;
			IDestination targetDest = page.SourceTargetControl.TargetDestination;
			sourceProvider = page.GetProvider(sourceDest);
			targetProvider = page.GetProvider(targetDest);
		}
	}
}
