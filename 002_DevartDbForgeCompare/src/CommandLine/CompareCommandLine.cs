/*
 * Turns the settings of a schema or data comparison into command-line text and provides the editor
 * pieces that show and change those settings. CompareCommandLineParameters is the shared state
 * that the converters read and write. ComparisonCmdEditorModel passes the keys that are switched
 * on to a CompareCommandLineGenerator resolved from the container, which writes one line per
 * attribute. CmdSettingsEditorForm shows the attribute tree and rebuilds the text after every
 * check or value change. It can copy the text, or save it as a batch file on a single line.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Devart.DbForge.Compare.ConsoleMode;
using Devart.DbForge.MySql;
using Devart.DbForge.UI.CommandLineSettingsEditor;
using Devart.Shell;

namespace Devart.DbForge.Compare.ConsoleMode
{
	/// <summary>
	/// The Default… option groups are the baselines against which Options compares the current
	/// groups.
	/// </summary>
	public class CompareCommandLineParameters : BaseCommandLineParameters
	{
		public ComparisonType ComparisonType { get; set; }
		public IOptionGroup DefaultComparisonOptions { get; set; }
		public IOptionGroup DefaultSynchronizationOptions { get; set; }
		public IOptionGroup ComparisonOptions { get; set; }
		public IOptionGroup SynchronizationOptions { get; set; }
		public IOptionGroup ReportOptionGroup { get; set; }
		public string SyncFile { get; set; }
		public SynchronizeType SynchronizeType { get; set; }
		public string CompFile { get; set; }
		public string ReportFile { get; set; }
		public string LogFile { get; set; }
		public string ObjectFilterFile { get; set; }
		public string ArgFile { get; set; }
		public IMetadataProvider SourceProvider { get; set; }
		public IMetadataProvider TargetProvider { get; set; }
		public IDictionary<string, IList<SchemaMappingObject>> SchemasMap { get; set; }
	}

	/// <summary>
	/// Writes the attributes of a comparison's command line, one per line; options are written only
	/// where they differ from their defaults.
	/// </summary>
	public class CompareCommandLineGenerator
	{
		private readonly CompareCommandLineParameters parameters;

		public CompareCommandLineGenerator(IIocContainer container, CompareCommandLineParameters parameters)
		{
			this.parameters = parameters;
		}

		/// <summary>
		/// Quotes a value that contains a space, tab or semicolon, escaping inner double quotes
		/// with a backslash, so C:\My Files\a.scomp becomes "C:\My Files\a.scomp". Any other value
		/// is returned unchanged.
		/// </summary>
		public static string Quote(string value) => value.IndexOfAny(new[] { ' ', '\t', ';' }) >= 0 ? "\"" + value.Replace("\"", "\\\"") + "\"" : value;

		public string GetCommandLineText(IList<string> attributeKeys)
		{
			var lines = new List<string>();
			// The first line names the running executable and the comparison mode. Any
			// ComparisonType other than Schema writes /datacompare.
			if (parameters.NeedAssemblyName)
				lines.Add(Quote(Path.GetFileName(Application.ExecutablePath)) + " /" + (parameters.ComparisonType == ComparisonType.Schema ? "schemacompare" : "datacompare"));
			// Lines follow the order of the keys passed in. An attribute with nothing to write is
			// skipped rather than left as an empty line.
			foreach (var key in attributeKeys)
			{
				var text = GetAttributeText(key);
				if (!string.IsNullOrEmpty(text))
					lines.Add(text);
			}
			return string.Join(Environment.NewLine, lines);
		}

		private string GetAttributeText(string key)
		{
			switch (key)
			{
				case "compfile": return File("compfile", parameters.CompFile);
				case "source": return Destination("source", parameters.SourceProvider);
				case "target": return Destination("target", parameters.TargetProvider);
				case "compoptions": return Options("compoptions", parameters.ComparisonOptions, parameters.DefaultComparisonOptions);
				case "syncoptions": return Options("syncoptions", parameters.SynchronizationOptions, parameters.DefaultSynchronizationOptions);
				case "report": return File("report", parameters.ReportFile);
				// This attribute and the next are written only when a report file is set, so
				// turning them on without /report adds nothing. ReportFormat is lower-cased, and
				// IncludeObjects is written as the option group returns it.
				case "reportformat": return parameters.ReportOptionGroup == null || string.IsNullOrEmpty(parameters.ReportFile) ? null : "/reportformat:" + parameters.ReportOptionGroup.GetValue("ReportFormat").ToString().ToLowerInvariant();
				case "includeobjects": return parameters.ReportOptionGroup == null || string.IsNullOrEmpty(parameters.ReportFile) ? null : "/includeobjects:" + parameters.ReportOptionGroup.GetValue("IncludeObjects");
				case "filter": return File("filter", parameters.ObjectFilterFile);
				case "log": return File("log", parameters.LogFile);
				// Value-less flags like this one and the next two are written whenever their key
				// is on.
				case "sync": return "/sync";
				case "syncfile": return File("sync", parameters.SyncFile);
				case "execute": return "/execute";
				case "errorcode": return "/errorcode";
				case "argfile": return File("argfile", parameters.ArgFile);
				default: return null;
			}
		}

		/// <summary>
		/// A null or empty path gives null, so the attribute is left out. Otherwise ("log", "C:\a
		/// b.log") gives /log:"C:\a b.log".
		/// </summary>
		private static string File(string name, string value) => string.IsNullOrEmpty(value) ? null : "/" + name + ":" + Quote(value);

		private static string Destination(string name, IMetadataProvider provider)
		{
			// Only a database provider over a MySQL connection gets a connection string, built
			// from host, port, user and the provider's schema name.
			if (provider is DatabaseMetadataProvider database && database.Connection is MySqlDataConnection connection)
				return "/" + name + " connection:" + Quote("Host=" + connection.Host + ";Port=" + connection.Port + ";User Id=" + connection.User + ";Database=" + provider.SchemaName);
			if (provider is IScriptFolderMetadataProvider folder)
				return "/" + name + " scriptsfolder:" + Quote(folder.FolderPath);
			// Any other provider, or a null one, gives null, so the attribute is left out.
			return null;
		}

		/// <summary>
		/// "/name:Option=Value,…" of the options whose values differ from the defaults (the saved
		/// document's options, else each option's default); null when none differs.
		/// </summary>
		private static string Options(string name, IOptionGroup options, IOptionGroup defaults)
		{
			if (options == null)
				return null;
			// Without stored defaults, a fresh instance of the options' own type serves as the
			// baseline, which requires a public parameterless constructor.
			var baseline = defaults ?? (IOptionGroup)Activator.CreateInstance(options.GetType());
			var changed = ComparisonOptionsContainer.OptionValues(options)
				.Where(v => !Equals(v.Value, baseline.GetValue(v.Key)))
				.Select(v => v.Key + "=" + TypeDescriptor.GetConverter(v.Value?.GetType() ?? typeof(string)).ConvertToInvariantString(v.Value)).ToList();
			// Changed options are joined with commas, so two of them give /compoptions:A=True,B=5.
			// The whole text is quoted only if it contains a space, tab or semicolon.
			return changed.Count == 0 ? null : "/" + name + ":" + Quote(string.Join(",", changed));
		}
	}
}

namespace Devart.DbForge.Compare.CommandLineSettingsEditor
{
	public class ComparisonCmdEditorModel : CmdBuilderModel
	{
		public ComparisonCmdEditorModel(IIocContainer container, CompareCommandLineParameters parameters)
		{
			Container = container;
			Parameters = parameters;
		}

		/// <summary>
		/// Includes only keys whose state is true, and the generator writes them in the order this
		/// enumeration yields.
		/// </summary>
		private IList<string> EnabledKeys => AttributesToEnabledStatus.Where(p => p.Value).Select(p => p.Key).ToList();

		/// <summary>
		/// A new generator is resolved on every call, with the container and parameters passed as
		/// constructor arguments.
		/// </summary>
		public override string GetCommandText() => Container.Resolve<CompareCommandLineGenerator>(Container, Parameters).GetCommandLineText(EnabledKeys);

		/// <summary>
		/// The arguments of the command line without the program's name, one per line.
		/// </summary>
		public string GetParametersText()
		{
			var parameters = (CompareCommandLineParameters)Parameters;
			var need = parameters.NeedAssemblyName;
			// NeedAssemblyName is switched off so the generator skips its program line, and the
			// mode switch is written here instead. The finally block restores the flag even if
			// generation throws.
			parameters.NeedAssemblyName = false;
			try
			{
				return "/" + (parameters.ComparisonType == ComparisonType.Schema ? "schemacompare" : "datacompare") + Environment.NewLine
					+ Container.Resolve<CompareCommandLineGenerator>(Container, parameters).GetCommandLineText(EnabledKeys);
			}
			finally
			{
				parameters.NeedAssemblyName = need;
			}
		}
	}

	public class CompareProjectFileAttributeDialogValueConverter : OpenFileDialogValueConverter<CompareCommandLineParameters>
	{
		public CompareProjectFileAttributeDialogValueConverter() : base(p => p.CompFile, "Comparison files (*.scomp;*.dcomp)|*.scomp;*.dcomp")
		{
		}
	}

	public class ReportFileAttributeDialogValueConverter : SaveFileDialogValueConverter<CompareCommandLineParameters>
	{
		public ReportFileAttributeDialogValueConverter() : base(p => p.ReportFile, "Reports (*.html;*.xml)|*.html;*.xml")
		{
		}
	}

	public class ArgumentsFileAttributeDialogValueConverter : SaveFileDialogValueConverter<CompareCommandLineParameters>
	{
		public ArgumentsFileAttributeDialogValueConverter() : base(p => p.ArgFile, CompareSR.ArgumentsFileFilter)
		{
		}
	}

	/// <summary>
	/// Shows the options of one side of the command line as text; they are edited in the wizard.
	/// </summary>
	public class OptionsAttributeDialogValueConverter : IAttributeDialogValueConverter
	{
		/// <summary>
		/// True shows the comparison options, and false shows the synchronization options.
		/// </summary>
		private readonly bool comparisonOptions;

		public OptionsAttributeDialogValueConverter(bool comparisonOptions)
		{
			this.comparisonOptions = comparisonOptions;
		}

		public string Filter => null;
		public bool SaveDialog => false;

		public string GetValue(BaseCommandLineParameters parameters)
		{
			var p = (CompareCommandLineParameters)parameters;
			var options = comparisonOptions ? p.ComparisonOptions : p.SynchronizationOptions;
			// Lists every option with its value, whereas the generator writes only the options
			// that changed.
			return options == null ? "" : string.Join(", ", ComparisonOptionsContainer.OptionValues(options).Select(v => v.Key + "=" + v.Value));
		}

		/// <summary>
		/// The text is ignored here. The form still switches the attribute on or off depending on
		/// whether the text is empty.
		/// </summary>
		public void SetValue(BaseCommandLineParameters parameters, string value)
		{
		}
	}

	public class DestinationAttributeDialogValueConverter : IAttributeDialogValueConverter
	{
		private readonly bool isSource;

		public DestinationAttributeDialogValueConverter(bool isSource)
		{
			this.isSource = isSource;
		}

		public string Filter => null;
		public bool SaveDialog => false;

		public string GetValue(BaseCommandLineParameters parameters)
		{
			var p = (CompareCommandLineParameters)parameters;
			// A null provider shows as empty text.
			return (isSource ? p.SourceProvider : p.TargetProvider)?.DisplayName ?? "";
		}

		public void SetValue(BaseCommandLineParameters parameters, string value)
		{
		}
	}

	public class ReportTypeAttributeEnumerableValueConverter : IAttributeEnumerableValueConverter
	{
		/// <summary>
		/// Offers every ReportFormat name, and the generator lower-cases the chosen one.
		/// </summary>
		public IEnumerable<string> Values => Enum.GetNames(typeof(ReportFormat));
		/// <summary>
		/// A missing report option group gives null, which the form shows as empty.
		/// </summary>
		public string GetValue(BaseCommandLineParameters parameters) => ((CompareCommandLineParameters)parameters).ReportOptionGroup?.GetValue("ReportFormat").ToString();
		public void SetValue(BaseCommandLineParameters parameters, string value) => ((CompareCommandLineParameters)parameters).ReportOptionGroup?.SetValue("ReportFormat", value);
	}

	public class ReportIncludeObjectsAttributeEnumerableValueConverter : IAttributeEnumerableValueConverter
	{
		public IEnumerable<string> Values => new[] { "All", "DifferentOnly" };
		/// <summary>
		/// The value is cast to string, so the group must hold IncludeObjects as a string or null.
		/// </summary>
		public string GetValue(BaseCommandLineParameters parameters) => (string)((CompareCommandLineParameters)parameters).ReportOptionGroup?.GetValue("IncludeObjects");
		public void SetValue(BaseCommandLineParameters parameters, string value) => ((CompareCommandLineParameters)parameters).ReportOptionGroup?.SetValue("IncludeObjects", value);
	}
}

namespace Devart.DbForge.UI.CommandLineSettingsEditor
{
	/// <summary>
	/// The attribute tree with check boxes, the value of the selected attribute and the command text,
	/// which follows every change; Copy and Save keep it.
	/// </summary>
	public class CmdSettingsEditorForm : Form
	{
		private readonly CmdEditorModel model;
		private readonly TreeView tree = new TreeView { CheckBoxes = true, Dock = DockStyle.Left, Width = 300 };
		private readonly ComboBox value = new ComboBox { Dock = DockStyle.Top };
		private readonly TextBox preview = new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Both };
		/// <summary>
		/// Set while the form itself changes checks or the value box, so the handlers ignore those
		/// changes instead of feeding them back into the model.
		/// </summary>
		private bool loading;

		public CmdSettingsEditorForm(CmdEditorModel model, int imageId, string caption)
		{
			this.model = model;
			Text = caption;
			Size = new System.Drawing.Size(800, 480);
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
			buttons.Controls.Add(new Button { Text = "Close", DialogResult = DialogResult.Cancel });
			var save = new Button { Text = "Save..." };
			save.Click += (s, e) => SaveText();
			buttons.Controls.Add(save);
			var copy = new Button { Text = "Copy" };
			copy.Click += (s, e) => Clipboard.SetText(CommandText);
			buttons.Controls.Add(copy);
			// Docked controls are laid out in reverse order of adding, so the buttons and then the
			// tree claim their edges first and the filling preview takes what is left.
			Controls.Add(preview);
			Controls.Add(value);
			Controls.Add(tree);
			Controls.Add(buttons);
			loading = true;
			foreach (var attribute in model.Attributes)
				tree.Nodes.Add(CreateNode(attribute));
			loading = false;
			tree.ExpandAll();
			// Handlers are attached only after the tree is filled, and UpdateView then sets the
			// checks from the model.
			tree.AfterCheck += (s, e) => OnCheck(e.Node);
			tree.AfterSelect += (s, e) => ShowValue();
			value.TextChanged += (s, e) => SetValue();
			UpdateView();
		}

		public string CommandText => model.BuilderModel.GetCommandText();

		/// <summary>
		/// The command text as one command line (the program and all its arguments), as a .bat runs it.
		/// </summary>
		public string BatchText => CommandText.Replace(Environment.NewLine, " ");

		private TreeNode CreateNode(Models.CmdAttributeModel attribute)
		{
			var node = new TreeNode(attribute.Name) { Tag = attribute };
			if (attribute is Models.CmdCompositeAttributeModel composite)
				foreach (var child in composite.Children)
					node.Nodes.Add(CreateNode(child));
			return node;
		}

		/// <summary>
		/// Flattens the tree nodes depth first, parent before children.
		/// </summary>
		private IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes) => nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes)));

		private void OnCheck(TreeNode node)
		{
			if (loading)
				return;
			// SetEnabled may switch off other attributes whose dependencies fail, so the whole
			// tree is refreshed afterwards.
			model.SetEnabled((Models.CmdAttributeModel)node.Tag, node.Checked);
			UpdateView();
		}

		private void UpdateView()
		{
			loading = true;
			foreach (var node in Nodes(tree.Nodes))
			{
				var attribute = (Models.CmdAttributeModel)node.Tag;
				// A key that is missing from the dictionary shows unchecked. Grey text marks
				// attributes whose dependency check fails, but they can still be checked.
				node.Checked = model.BuilderModel.AttributesToEnabledStatus.TryGetValue(attribute.Key, out var on) && on;
				node.ForeColor = model.IsAvailable(attribute) ? System.Drawing.SystemColors.WindowText : System.Drawing.SystemColors.GrayText;
			}
			loading = false;
			// The preview is rebuilt from the model on every refresh.
			preview.Text = CommandText;
		}

		private void ShowValue()
		{
			var attribute = (Models.CmdAttributeModel)tree.SelectedNode?.Tag;
			loading = true;
			value.Items.Clear();
			// Only enumerable value models fill the drop-down list; for other value models the
			// list stays empty and the value is typed.
			if (attribute?.ValueModel is Models.CmdAttributeEnumerableValueModel list)
				value.Items.AddRange(list.Converter.Values.Cast<object>().ToArray());
			value.Text = attribute?.ValueModel?.Value ?? "";
			// An enumerable value model is always editable. Any other value model is editable only
			// when input is enabled for its attribute.
			value.Enabled = attribute?.ValueModel != null && (attribute.InputEnabled || attribute.ValueModel is Models.CmdAttributeEnumerableValueModel);
			loading = false;
		}

		private void SetValue()
		{
			var attribute = (Models.CmdAttributeModel)tree.SelectedNode?.Tag;
			if (loading || attribute?.ValueModel == null)
				return;
			attribute.ValueModel.Value = value.Text;
			// An empty value switches the attribute off and a non-empty one switches it on, so
			// clearing the log path drops /log from the text.
			model.SetEnabled(attribute, !string.IsNullOrEmpty(value.Text));
			UpdateView();
		}

		private void SaveText()
		{
			using (var dialog = new SaveFileDialog { Filter = "Command files (*.bat)|*.bat|All files (*.*)|*.*" })
				if (dialog.ShowDialog(this) == DialogResult.OK)
					File.WriteAllText(dialog.FileName, BatchText, new System.Text.UTF8Encoding(false));
		}
	}
}
