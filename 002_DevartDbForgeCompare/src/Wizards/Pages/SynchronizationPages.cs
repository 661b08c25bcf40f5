/*
 * Holds the synchronization wizards and the pages that edit their options. The base wizard reads
 * options from its current synchronization, taking the synchronization half when they sit in a
 * comparison container. It runs Synchronize, keeps the returned text, and reports it after success
 * according to the chosen SynchronizeType. The output page maps the three radio buttons to and
 * from SynchronizeType and also stores the file name. The options pages show the same option group
 * in a property grid through OptionsGridPage.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Devart.DbForge.Compare;
using Devart.DbForge.Compare.Wizards;
using Devart.DbForge.Wizards;
using Devart.Shell;
using Devart.Shell.UI;

namespace Devart.DbForge.Compare.Wizards
{
	/// <summary>
	/// A wizard that synchronizes: its pages edit the synchronization options.
	/// </summary>
	public abstract class SynchronizationWizardBase : DbForgeWizard
	{
		protected SynchronizationWizardBase(IIocContainer container) : base(container)
		{
			Caption = CompareSR.SynchronizationWizardCaption;
		}

		public abstract DatabaseSynchronization CurrentSynchronization { get; }

		/// <summary>
		/// Every page below reads options through this property, so they all edit the same group.
		/// </summary>
		public IOptionGroup SynchronizationOptions => CurrentSynchronization.Options is ComparisonOptionsContainer container ? container.SynchronizationOptions : CurrentSynchronization.Options;

		/// <summary>
		/// The file written or the summary of the run.
		/// </summary>
		public string ResultText { get; private set; }

		protected override void DoExecuteInternal()
		{
			// Whatever Synchronize returns is kept for AfterWork to report.
			ResultText = CurrentSynchronization.Synchronize();
		}

		/// <summary>
		/// Tells the file written or the run's summary; a script opened in the editor shows itself.
		/// </summary>
		protected override void AfterWork(bool success)
		{
			// Read after the run, so it reflects the output page's last save.
			var type = SynchronizationOptions.GetValue<SynchronizeType>("SynchronizeType");
			// OpenInEditor shows nothing. Execute shows the result text itself. Any other type,
			// SaveToFile or None, formats the result into the written-script message.
			if (success && type != SynchronizeType.OpenInEditor)
				ServiceManager.Messages?.ShowMessage(Window, type == SynchronizeType.Execute ? ResultText : string.Format(CompareSR.SynchronizationScriptWritten, ResultText));
		}
	}

	/// <summary>
	/// Synchronizes a schema comparison's target with its source.
	/// </summary>
	public class SchemaSynchronizationWizard : SynchronizationWizardBase
	{
		public SchemaSynchronizationWizard(IIocContainer container) : base(container)
		{
		}

		public SchemaSynchronization Synchronization { get; set; }

		public override DatabaseSynchronization CurrentSynchronization => Synchronization;

		public override void SaveAsCommandLine()
		{
			// The controller is initialized with this wizard, its window and the message service
			// before saving.
			var controller = Container.Resolve<SchemaComparisonWizardController>();
			controller.Initialize(this, Window, ServiceManager.Messages);
			// Passes null for the first argument, then the synchronization's comparison and both
			// of its providers.
			controller.SaveAsCommandLine(null, Synchronization.Comparison, Synchronization.SourceProvider, Synchronization.TargetProvider);
		}

		/// <summary>
		/// Virtual so that subclasses can supply another options page type; the output page type
		/// below is fixed.
		/// </summary>
		protected virtual Type OptionsPageType => typeof(UI.Wizards.DatabaseSynchronization.DatabaseSynchronizationOptionsPage<SchemaComparisonObject>);

		protected override void RegisterPages()
		{
			RegisterPage(typeof(Devart.DbForge.UI.DataSynchronizationOutputPage), "PageSynchronizationOutput", CompareSR.SynchronizationOutputPageCaption, CompareSR.SynchronizationOutputPageDescription, null);
			RegisterPage(OptionsPageType, "PageSynchronizationOptions", CompareSR.SynchronizationOptionsPageCaption, CompareSR.SynchronizationOptionsPageDescription, null);
		}
	}

	public class DataSynchronizationOptionsPage : OptionsGridPage
	{
		public DataSynchronizationOptionsPage(IWizard wizard) : base(wizard)
		{
		}

		/// <summary>
		/// Requires a SynchronizationWizardBase host; any other wizard makes the cast throw.
		/// </summary>
		protected override IOptionGroup Options => ((SynchronizationWizardBase)Wizard).SynchronizationOptions;
	}

	/// <summary>
	/// A page that edits an option group in a property grid with descriptions.
	/// </summary>
	public abstract class OptionsGridPage : WizardPage
	{
		private readonly PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };

		protected OptionsGridPage(IWizard wizard) : base(wizard)
		{
			Controls.Add(grid);
		}

		protected virtual string OptionsId => null;

		protected abstract IOptionGroup Options { get; }

		protected override void LoadStateInternal(bool reload)
		{
			// Re-reads Options on each load, so the grid follows the wizard's current
			// synchronization.
			grid.SelectedObject = Options;
		}
	}
}

namespace Devart.DbForge.Compare.UI.Wizards.DatabaseSynchronization
{
	/// <summary>
	/// Edits the same synchronization options as DataSynchronizationOptionsPage; T only constrains
	/// the type argument.
	/// </summary>
	public class DatabaseSynchronizationOptionsPage<T> : OptionsGridPage where T : class, IComparisonObject
	{
		public DatabaseSynchronizationOptionsPage(IWizard wizard) : base(wizard)
		{
		}

		protected override IOptionGroup Options => ((SynchronizationWizardBase)Wizard).SynchronizationOptions;
	}
}

namespace Devart.DbForge.UI
{
	/// <summary>
	/// What to do with the script: open it in an editor, save it to a file or execute it.
	/// </summary>
	public class DataSynchronizationOutputPage : WizardPage
	{
		private readonly RadioButton open = new RadioButton { Text = "Open the synchronization script in the internal editor", Dock = DockStyle.Top, AutoSize = true };
		private readonly RadioButton save = new RadioButton { Text = "Write the synchronization script to a file", Dock = DockStyle.Top, AutoSize = true };
		private readonly RadioButton execute = new RadioButton { Text = "Execute the script directly against the target database", Dock = DockStyle.Top, AutoSize = true };
		/// <summary>
		/// Holds the script file name; it is saved whatever option is chosen.
		/// </summary>
		private readonly TextBox file = new TextBox { Dock = DockStyle.Top };

		public DataSynchronizationOutputPage(IWizard wizard) : base(wizard)
		{
			// Controls docked to the top stack in reverse of the order they are added, so the open
			// option shows first and the file box last. Sharing one parent makes the radio buttons
			// exclusive.
			Controls.AddRange(new Control[] { file, save, execute, open });
		}

		private IOptionGroup Options => ((SynchronizationWizardBase)Wizard).SynchronizationOptions;

		protected override void LoadStateInternal(bool reload)
		{
			var type = Options.GetValue<SynchronizeType>("SynchronizeType");
			// None is shown as the open option, and saving then turns it into OpenInEditor.
			open.Checked = type == SynchronizeType.OpenInEditor || type == SynchronizeType.None;
			save.Checked = type == SynchronizeType.SaveToFile;
			execute.Checked = type == SynchronizeType.Execute;
			file.Text = Options.GetValue<string>("SynchronizationFileName");
		}

		public override void SaveState()
		{
			// When neither execute nor save is checked, OpenInEditor is stored.
			Options.SetValue("SynchronizeType", execute.Checked ? SynchronizeType.Execute : save.Checked ? SynchronizeType.SaveToFile : SynchronizeType.OpenInEditor);
			Options.SetValue("SynchronizationFileName", file.Text);
		}
	}
}
