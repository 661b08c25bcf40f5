/*
 * Implements the .dgen data generation document for MySQL and the commands that create and open
 * it. New Data Generation asks for a connection and database. DataGenDocument.Bind then stores a
 * connection string without its password and reads the database's tables into Model, with a
 * generator for each column. DataGenDocumentView shows the tables and columns as a checked tree,
 * and choosing a column lists the generators that fit it, builds that generator's options view and
 * previews its values. Populate asks for a copy of the sync options in a dialog, then
 * DataGenDocument.Populate saves a script, opens it as a SqlDocument or runs it on a session
 * borrowed from the connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Devart.DbForge.Data;
using Devart.DbForge.DataGeneration.Interfaces;
using Devart.DbForge.DataGeneration.MySql.Options;
using Devart.DbForge.DataGeneration.Serialization;
using Devart.DbForge.DataGeneration.Views;
using Devart.DbForge.MySql;
using Devart.Shell;
using Devart.Shell.Core.Interfaces.Services.Command;
using Devart.Shell.Integration.Interfaces;

namespace Devart.DbForge.DataGeneration.MySql
{
	/// <summary>
	/// A saved MySQL connection as the data generator names it.
	/// </summary>
	public class DgDataConnection : IDataConnection
	{
		public DgDataConnection(MySqlDataConnection connection) { Connection = connection; }
		public MySqlDataConnection Connection { get; }
		public string Name => Connection.Name;
		/// <summary>
		/// Passes null as the database, unlike Connect, which passes Model.Database.
		/// </summary>
		public string ConnectionString => Connection.GetConnectionString(null);
	}

	/// <summary>
	/// A data generation document (.dgen): the tables of a database with a generator per column.
	/// </summary>
	public class DataGenDocument : IDocument
	{
		/// <summary>
		/// Resolves the DgDocumentConverter that Load hands to DocSerializeModel.Load.
		/// </summary>
		private readonly IIocContainer container;
		private bool modified;

		public DataGenDocument(DocumentData data, IIocContainer container)
		{
			this.container = container;
		}

		public DocSerializeModel Model { get; private set; } = new DocSerializeModel();
		/// <summary>
		/// Read once, when the document is built; the value is 100 when the DataGeneration page
		/// gives none.
		/// </summary>
		public DgSettings Settings { get; } = new DgSettings { RowsCount = GeneralOptions?.DefaultRowsCount ?? 100 };

		/// <summary>
		/// The DataGeneration option page: rows of a new table, rows of the preview.
		/// </summary>
		public static DgOptionGroup GeneralOptions => ServiceManager.Options?.GetGroup("DataGeneration") as DgOptionGroup;

		public string Name => Path.GetFileName(FileName);
		public string FileName { get; set; }
		public bool IsNew { get; set; }
		public bool Modified => modified;

		public event EventHandler ModifiedChanged;

		/// <summary>
		/// Unlike SqlDocument, the event is raised even when the value doesn't change.
		/// </summary>
		public void SetModified(bool value)
		{
			modified = value;
			ModifiedChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// This holds the connection chosen in Bind. It is null for a loaded document, which makes
		/// Connection fall back.
		/// </summary>
		private MySqlDataConnection bound;

		/// <summary>
		/// The bound connection comes first, then the saved connection with the stored name, then
		/// one rebuilt from the stored connection string, which has no password. Otherwise the
		/// result is null.
		/// </summary>
		public MySqlDataConnection Connection => bound ?? MySqlConnectionsOptionGroup.Current?.Find(Model.ConnectionName)
			?? (Model.ConnectionString != null ? MySqlDataConnection.FromConnectionString(Model.ConnectionName, Model.ConnectionString) : null);

		/// <summary>
		/// Reads the database's tables and fits a generator to each column.
		/// </summary>
		public void Bind(MySqlDataConnection connection, string database)
		{
			bound = connection;
			Model.ConnectionName = connection.Name;
			// The password stays with the saved connection, never in the .dgen file.
			Model.ConnectionString = System.Text.RegularExpressions.Regex.Replace(connection.GetConnectionString(database), "(?i)(^|;)\\s*(password|pwd)=[^;]*", "");
			Model.Database = database;
			// The session is borrowed only to read the schema and is returned in the finally.
			var session = (IDbConnection)connection.LockConnection(new LockConnectionContext(database));
			try
			{
				// The table list is replaced as a whole, so generator choices made before a rebind
				// are dropped.
				Model.Tables = DgSchemaReader.Describe(session, database, Settings);
			}
			finally
			{
				connection.UnlockConnection(session);
			}
			SetModified(true);
		}

		public void Load(string fileName)
		{
			Model = DocSerializeModel.Load(fileName, container.Resolve<DgDocumentConverter>());
			// Each loaded generator's options get the column description of their column model;
			// columns with no generator options are skipped.
			foreach (var column in Model.Tables.SelectMany(t => t.Columns).Where(c => c.GeneratorOptions != null))
				column.GeneratorOptions.Column = column.Column;
		}

		public void Save(string fileName) => Model.Save(fileName);

		/// <summary>
		/// The first rows the column's generator gives, as text.
		/// </summary>
		public static List<string> Preview(DgColumnModel column, int count)
		{
			var descriptor = GeneratorRegistry.Find(column.GeneratorId);
			// Column is set first, so Validate and the generator work on this column's
			// description.
			column.GeneratorOptions.Column = column.Column;
			// Invalid options give a one-line list that holds the error text instead of values.
			if (!column.GeneratorOptions.Validate(out var error))
				return new List<string> { error.Message };
			var generator = GeneratorRegistry.Create(descriptor, column.GeneratorOptions);
			var formatter = descriptor.Type.GetCustomAttributes(typeof(DgPreviewFormatterAttribute), true).Cast<DgPreviewFormatterAttribute>().FirstOrDefault();
			var list = new List<string>();
			for (var i = 0; i < count; i++)
			{
				// A new generator is made on each call, so a preview always starts fresh:
				// sequential integers start again at MinValue, and Unique counts only this
				// preview's rows.
				var value = generator.Generate(new DgContext { RowIndex = i });
				// DBNull shows as "(null)". A TimeSpan shows as its SQL literal without quotes,
				// and a DateTime as a date alone for a DATE column. Spatial bytes show as text and
				// other bytes as hex, so {0x0A, 0xFF} gives "0x0AFF". Everything else uses the
				// invariant culture.
				list.Add(value is DBNull ? "(null)" : value is TimeSpan ? DgPopulator.Literal(value, false).Trim('\'') : value is DateTime d ? d.ToString(column.Column.ColumnType.Name == "DATE" ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) : value is byte[] b ? (MySqlGeometryHelper.IsSpatial(column.Column.ColumnType) ? MySqlGeometryHelper.ToText(b) : "0x" + BitConverter.ToString(b).Replace("-", "")) : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
			}
			return list;
		}

		/// <summary>
		/// Hands the document's connection to the columns that read their values from the server.
		/// </summary>
		public void Connect()
		{
			foreach (var options in Model.Tables.SelectMany(t => t.Columns).Select(c => c.GeneratorOptions).OfType<DataGeneration.Options.IServerValuesOptions>())
			{
				// With no connection these are null, and the options get no server to read from.
				options.Server = Connection;
				options.ConnectionString = Connection?.GetConnectionString(Model.Database);
			}
		}

		/// <summary>
		/// Runs or writes the population as the options say; returns what happened, null for None.
		/// </summary>
		public string Populate(DataSyncOptionGroup options, string fileName)
		{
			// None returns before Connect and before any session is taken.
			if (options.SynchronizeType == SynchronizeType.None)
				return null;
			// Called first, so generators that read values from the server have the connection
			// when the populator uses them.
			Connect();
			var populator = new DgPopulator(Model, options);
			var connection = Connection;
			// One session serves the whole population and is returned in the finally on every
			// branch; the opened SqlDocument locks its own session when it runs.
			var session = (IDbConnection)connection.LockConnection(new LockConnectionContext(Model.Database));
			try
			{
				switch (options.SynchronizeType)
				{
					case SynchronizeType.SaveToFile:
						// An existing file at fileName is overwritten.
						File.WriteAllText(fileName, populator.CreateScript(session));
						return fileName;
					case SynchronizeType.OpenInEditor:
						var sql = populator.CreateScript(session);
						var document = (SqlDocument)ServiceManager.Documents.CreateDocument("Population.sql", null);
						// Text is set before Bind, which raises BindingChanged but doesn't mark
						// the document modified.
						document.Text = sql;
						document.Bind(connection, Model.Database);
						ServiceManager.Windows?.CreateDocumentWindow(document);
						return document.Name;
					default:
						// Every other SynchronizeType runs the script on the session. The message
						// reports the rows and the number of checked tables.
						var rows = populator.Execute(session);
						return string.Format(DataGeneratorSR.PopulateDone, rows, Model.Tables.Count(t => t.Checked));
				}
			}
			finally
			{
				connection.UnlockConnection(session);
			}
		}

		public Control CreateView() => new DataGenDocumentView(this);

		public void Dispose()
		{
		}
	}

	/// <summary>
	/// Tables and columns on the left; the chosen column's generator, settings and preview on the right.
	/// </summary>
	public class DataGenDocumentView : UserControl
	{
		private readonly DataGenDocument document;
		/// <summary>
		/// HideSelection is off, so the selected node stays marked while focus is in the settings.
		/// </summary>
		private readonly TreeView tree = new TreeView { Dock = DockStyle.Left, Width = 260, CheckBoxes = true, HideSelection = false };
		private readonly ComboBox generators = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 300 };
		private readonly NumericUpDown rows = new NumericUpDown { Maximum = 10000000, Minimum = 0, Width = 100 };
		private readonly Panel settings = new Panel { Dock = DockStyle.Fill };
		private readonly ListBox preview = new ListBox { Dock = DockStyle.Bottom, Height = 180 };
		/// <summary>
		/// True while code fills the controls, so the check, selection and value handlers ignore
		/// changes the user didn't make.
		/// </summary>
		private bool filling;

		public DataGenDocumentView(DataGenDocument document)
		{
			this.document = document;
			Dock = DockStyle.Fill;
			var top = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34, WrapContents = false };
			var populate = new Button { Text = DataGeneratorSR.PopulateText, AutoSize = true };
			top.Controls.AddRange(new Control[] { new Label { Text = DataGeneratorSR.RowsLabel, AutoSize = true, Padding = new Padding(0, 6, 0, 0) }, rows,
				new Label { Text = DataGeneratorSR.GeneratorLabel, AutoSize = true, Padding = new Padding(0, 6, 0, 0) }, generators, populate });
			var right = new Panel { Dock = DockStyle.Fill };
			// Controls added later dock first: top takes the top strip and preview the bottom, the
			// preview label sits above the preview, and settings fills what's left.
			right.Controls.Add(settings);
			right.Controls.Add(new Label { Text = DataGeneratorSR.PreviewLabel, Dock = DockStyle.Bottom, Height = 18 });
			right.Controls.Add(preview);
			right.Controls.Add(top);
			Controls.Add(right);
			Controls.Add(tree);
			Fill();
			tree.AfterSelect += (s, e) => ShowSelected();
			tree.AfterCheck += (s, e) => Checked(e.Node);
			generators.SelectedIndexChanged += (s, e) => GeneratorChanged();
			// The count goes to the selected table, or to the parent table of a selected column.
			rows.ValueChanged += (s, e) => { if (!filling && Table != null) { Table.RowsCount = (int)rows.Value; document.SetModified(true); } };
			populate.Click += (s, e) => Populate();
		}

		/// <summary>
		/// A table node gives its own table and a column node gives its parent's table; with
		/// nothing selected the result is null.
		/// </summary>
		private DgTableModel Table => (tree.SelectedNode?.Tag as DgTableModel) ?? tree.SelectedNode?.Parent?.Tag as DgTableModel;

		private DgColumnModel Column => tree.SelectedNode?.Tag as DgColumnModel;

		private void Fill()
		{
			filling = true;
			tree.Nodes.Clear();
			foreach (var table in document.Model.Tables)
			{
				var node = tree.Nodes.Add(table.Name);
				node.Tag = table;
				node.Checked = table.Checked;
				foreach (var column in table.Columns)
					node.Nodes.Add(new TreeNode(column.Name + " (" + column.Column.ColumnType.Key + ")") { Tag = column, Checked = column.Checked });
				node.Expand();
			}
			filling = false;
		}

		private void Checked(TreeNode node)
		{
			if (filling)
				return;
			if (node.Tag is DgTableModel table)
				table.Checked = node.Checked;
			else if (node.Tag is DgColumnModel column)
				column.Checked = node.Checked && column.GeneratorOptions != null;
			document.SetModified(true);
		}

		private void ShowSelected()
		{
			filling = true;
			// This shows 0 when no node is selected.
			rows.Value = Table?.RowsCount ?? 0;
			generators.Items.Clear();
			var column = Column;
			if (column != null)
			{
				var list = GeneratorRegistry.GetGenerators(Table.Name, column.Column);
				generators.Items.AddRange(list.ToArray());
				// If the column's current generator isn't in the list, nothing is selected.
				generators.SelectedItem = list.FirstOrDefault(d => d.Id == column.GeneratorId);
			}
			// Cleared before ShowSettings, whose changes aren't filtered.
			filling = false;
			ShowSettings();
		}

		private void GeneratorChanged()
		{
			// This ignores selections made while filling and items that aren't generator
			// descriptors.
			if (filling || Column == null || !(generators.SelectedItem is GeneratorDescriptor descriptor))
				return;
			// The new generator is fitted with the selected table's row count.
			DgSchemaReader.SetGenerator(Column, descriptor, new DgSettings { RowsCount = Table.RowsCount });
			document.SetModified(true);
			ShowSettings();
		}

		private void ShowSettings()
		{
			settings.Controls.Clear();
			var column = Column;
			if (column?.GeneratorOptions == null)
			{
				preview.Items.Clear();
				return;
			}
			// The connection is handed out before the options view is built, so options that read
			// from the server can preview values.
			document.Connect();
			var descriptor = GeneratorRegistry.Find(column.GeneratorId);
			// The descriptor's view and view-model types are used when it names them; otherwise
			// OptionsGridView and GeneratorOptionsViewModel are used, and the view model is built
			// from the column's options.
			var view = (Control)Activator.CreateInstance(descriptor.View?.ViewType ?? typeof(OptionsGridView));
			var viewModel = (GeneratorOptionsViewModel)Activator.CreateInstance(descriptor.View?.ViewModelType ?? typeof(GeneratorOptionsViewModel), column.GeneratorOptions);
			// Each option change marks the document modified and regenerates the preview.
			viewModel.PropertyChanged += (s, e) => { document.SetModified(true); ShowPreview(); };
			view.Dock = DockStyle.Fill;
			settings.Controls.Add(view);
			((IGeneratorOptionsView)view).ViewModel = viewModel;
			((IGeneratorOptionsView)view).OnReady();
			ShowPreview();
		}

		private void ShowPreview()
		{
			preview.Items.Clear();
			try
			{
				// This shows 10 rows when the option page gives no count, and an exception from a
				// generator appears as a single item.
				preview.Items.AddRange(DataGenDocument.Preview(Column, DataGenDocument.GeneralOptions?.PreviewRowsCount ?? 10).ToArray());
			}
			catch (Exception e)
			{
				preview.Items.Add(e.Message);
			}
		}

		private void Populate()
		{
			// The shared option group is cloned, so edits in the dialog apply to this run only. A
			// new group is used when the page is missing.
			var options = (DataSyncOptionGroup)((ServiceManager.Options?.GetGroup("MySqlDataGenerationSync") as DataSyncOptionGroup)?.Clone() ?? new DataSyncOptionGroup());
			using (var dialog = new Form { Text = DataGeneratorSR.PopulateCaption, Size = new Size(520, 560), StartPosition = FormStartPosition.CenterParent })
			{
				var grid = new MySqlDgDataSynchronizationOptionGroupController().CreateControl(options);
				// For database shop the default is shop_population.sql in the temp folder; only
				// SaveToFile uses this path.
				var file = new TextBox { Dock = DockStyle.Bottom, Text = Path.Combine(Path.GetTempPath(), document.Model.Database + "_population.sql") };
				var ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
				dialog.Controls.Add(grid);
				dialog.Controls.Add(new Label { Text = "Script file (Save to file):", Dock = DockStyle.Bottom });
				dialog.Controls.Add(file);
				dialog.Controls.Add(ok);
				// OK carries DialogResult.OK and is the accept button, so Enter confirms; any
				// other close returns without populating.
				dialog.AcceptButton = ok;
				if (dialog.ShowDialog(this) != DialogResult.OK)
					return;
				try
				{
					var result = document.Populate(options, file.Text);
					// A null result means None was chosen, and no message is shown.
					if (result != null)
						MessageBox.Show(this, result, DataGeneratorSR.PopulateCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				catch (Exception e)
				{
					MessageBox.Show(this, e.Message, DataGeneratorSR.PopulateCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}
	}

	[IocRegistration(Feature = "DataGenerator")]
	public class IocModuleRegistration : IIocModuleRegistration
	{
		public void Register(IIocContainerBuilder builder)
		{
			builder.Register<UiHelper, IDgUiHelper>();
			builder.Register<MySqlDgDocumentConverter, Serialization.DgDocumentConverter>();
			builder.Register<MySqlCacheDataSource, GeneralGenerator.CacheDataSource>();
			// The column type helper is registered as a singleton; the other three registrations
			// are not.
			builder.RegisterSingletone<MySqlColumnTypeHelper, IDgColumnTypeHelper>();
		}
	}

	/// <summary>
	/// The data generator's commands: New Data Generation and Open Data Generator File.
	/// </summary>
	[Module("4C1B8A52-6E0B-4D7A-9A38-2D5C1E7F0B61", false, Feature = "DataGenerator")]
	public class Module : IModuleBase, IModuleCommands
	{
		/// <summary>
		/// Static, so the numbering is shared by every Module instance for the life of the process.
		/// </summary>
		private static int count;
		private static readonly Guid DocumentId = new Guid("09051F3E-172F-4DB8-8488-C014A2F875AE");

		public void Attach(IShellIntegration shellIntegration)
		{
			// Registers DataGenDocument as the IDocument of the container keyed by DocumentId.
			ServiceManager.GetContainer(DocumentId).Register<DataGenDocument, IDocument>();
		}

		public void Detach()
		{
		}

		public void RegisterCommands(ICommandsIntegration commands)
		{
			// Unlike the provider module's helper, this one always uses the DataGenerator group
			// and always adds a menu entry.
			void Add(string name, string text, string bar, int position, Action execute)
			{
				commands.Add(name, "DataGenerator", "DataGenerator", text, text.Replace("&", "").Replace("...", ""), -1, CommandBehaviour.None);
				ServiceManager.GetService<ICommandHandlerRegistrator>()?.RegisterCommandHandlers(name, "DataGenerator", (ICommand c, ref CommandStatus s, object p) => execute(), null);
				ServiceManager.CommandBars?.AddBarControl(CommandBarControlType.Menu, name, "DataGenerator", bar, position, null);
			}
			Add("NewDataGeneration", DataGeneratorSR.NewDataGenerationText, "CRFileMenu", 40, NewDataGeneration);
			Add("OpenFile", DataGeneratorSR.OpenDataGenerationText, "CRFileMenu", 45, OpenFile);
			// Adds a second entry for the same command to the database menu, with no handler of
			// its own.
			ServiceManager.CommandBars?.AddBarControl(CommandBarControlType.Menu, "NewDataGeneration", "DataGenerator", "CRDatabaseMenu", 3020, null);
		}

		private static IWin32Window Owner => ServiceManager.Shell?.MainWindow;

		public static void NewDataGeneration()
		{
			using (var dialog = new ConnectionChooserDialog(DataGeneratorSR.NewDataGenerationCaption, false))
			{
				if (dialog.ShowDialog(Owner) != DialogResult.OK)
					return;
				var document = CreateDocument(dialog.Connection, dialog.Database);
				ServiceManager.Windows.CreateDocumentWindow(document);
			}
		}

		public static DataGenDocument CreateDocument(MySqlDataConnection connection, string database)
		{
			// The pre-increment makes the first name "DataGeneration1.dgen"; Bind then reads the
			// schema before the window opens.
			var document = (DataGenDocument)ServiceManager.Documents.CreateDocument("DataGeneration" + ++count + ".dgen", null);
			document.Bind(connection, database);
			return document;
		}

		public static void OpenFile()
		{
			using (var dialog = new OpenFileDialog { Filter = DataGeneratorSR.DocumentDataGeneratorFileFilter })
				if (dialog.ShowDialog(Owner) == DialogResult.OK)
					ServiceManager.Documents.OpenDocument(dialog.FileName);
		}
	}
}
