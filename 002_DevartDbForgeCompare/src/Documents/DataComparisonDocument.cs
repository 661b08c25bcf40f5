/*
 * Shows a table-by-table data comparison and the rows of the selected table, with each source
 * column beside its target column. RefreshView fills the table grid with key columns and status
 * counts, then ShowRows rebuilds the row grid for the current table and wraps it in a column view.
 * In that column view each hidden separator column carries its source and target pair for the
 * customize-columns dialog. Save writes only the connection names, schemas, comparison options and
 * table filter. Load resolves the connections among the saved ones, builds a new DataComparison
 * and compares at once.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Devart.DbForge.Compare.DataComparison;
using Devart.DbForge.Compare.UI.DataComparison.Controllers;
using Devart.DbForge.Compare.Wizards;
using Devart.DbForge.MySql;
using Devart.Shell;

namespace Devart.DbForge.Compare
{
	/// <summary>
	/// The .dcomp document: per table the counts of equal, different, source-only and target-only
	/// rows, and the rows of the chosen table with each source column beside its target column.
	/// </summary>
	public class DataComparisonDocument : ComparisonDocument<DataComparisonObject>
	{
		/// <summary>
		/// The upper grid with one row per compared table; ShowRows maps its current row index back
		/// to DataResult.Tables.
		/// </summary>
		private readonly DataGridView tables = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, RowHeadersVisible = false };
		private readonly DataGridView rows = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false };
		/// <summary>
		/// Set only when CreateView finds the "DataEditor" option group; otherwise Format falls
		/// back to ToString.
		/// </summary>
		private CompareGridValueFormatter formatter;

		public DataComparisonDocument(IIocContainer container, DocumentData data) : base(container)
		{
		}

		public DataComparison.DataComparison DataComparison => (DataComparison.DataComparison)Comparison;

		/// <summary>
		/// The column pairs of the row grid in the customize-columns contract.
		/// </summary>
		public DevExpress.XtraGrid.Views.Base.ColumnView RowsView { get; private set; }

		protected override void RunComparison() => DataComparison.Compare();

		protected override void RefreshView()
		{
			// Nothing to draw before CreateView; CreateView sets Window and then calls this
			// itself.
			if (Window == null)
				return;
			tables.Columns.Clear();
			foreach (var column in new[] { "Table", "Key", "Equal", "Different", "Only in source", "Only in target" })
				tables.Columns.Add(column, column);
			foreach (var table in DataComparison.DataResult.Tables)
				tables.Rows.Add(table.TableName, table.Comparable ? string.Join(", ", table.KeyColumns) : "not comparable: no primary or unique key",
					table.Count(ComparisonStatus.Equal), table.Count(ComparisonStatus.Different), table.Count(ComparisonStatus.OnlyInSource), table.Count(ComparisonStatus.OnlyInTarget));
			ShowRows();
		}

		private void ShowRows()
		{
			rows.Columns.Clear();
			// Grid rows were added in DataResult.Tables order, so the row index selects the same
			// table; without a current row the first table is shown.
			var table = tables.CurrentRow == null ? DataComparison.DataResult.Tables.FirstOrDefault() : DataComparison.DataResult.Tables.ElementAtOrDefault(tables.CurrentRow.Index);
			if (table == null)
				return;
			rows.Columns.Add("Status", "Status");
			foreach (var column in table.Columns)
			{
				// Each table column becomes three grid columns: source value, target value and a
				// 2-pixel separator.
				rows.Columns.Add("S_" + column, "Source." + column);
				rows.Columns.Add("T_" + column, "Target." + column);
				rows.Columns.Add("P_" + column, "90bdf650-6bb8-425d-9e61-b5f89825b137");
				rows.Columns["S_" + column].DataPropertyName = column;
				rows.Columns["T_" + column].DataPropertyName = column;
				rows.Columns["P_" + column].MinimumWidth = 2;
				rows.Columns["P_" + column].Width = 2;
			}
			// Layout for columns a and b: 0 Status, 1 S_a, 2 T_a, 3 P_a, 4 S_b, 5 T_b, 6 P_b, 7
			// End.
			rows.Columns.Add("End", "");
			RowsView = new DevExpress.XtraGrid.Views.Base.ColumnView(rows);
			// With that layout of 8 columns, i = 1 tags column 3 with columns 1 and 2, i = 4 tags
			// column 6 with columns 4 and 5, and i = 7 stops the loop.
			for (var i = 1; i + 2 < RowsView.Columns.Count; i += 3)
				RowsView.Columns[i + 2].Tag = new[] { RowsView.Columns[i], RowsView.Columns[i + 1] };
			// Differing and one-sided rows come first, followed by equal rows, and at most 1000
			// rows are shown.
			foreach (var row in table.Rows.Where(r => r.Status != ComparisonStatus.Equal).Concat(table.Rows.Where(r => r.Status == ComparisonStatus.Equal)).Take(1000))
			{
				var cells = new object[rows.Columns.Count];
				cells[0] = row.Status.ToString();
				for (var c = 0; c < table.Columns.Count; c++)
				{
					// Source values go at 1 + c*3 and target values at 2 + c*3; separator and End
					// cells stay null.
					cells[1 + c * 3] = Format(row.Source?[c]);
					cells[2 + c * 3] = Format(row.Target?[c]);
				}
				rows.Rows.Add(cells);
			}
		}

		/// <summary>
		/// Null, for example the missing side of a one-sided row, shows as empty; a null from the
		/// formatter falls back to ToString.
		/// </summary>
		private string Format(object value) => value == null ? "" : formatter?.FormatCellValue(value) ?? value.ToString();

		public override Control CreateView()
		{
			if (ServiceManager.Options?.GetGroup("DataEditor") != null)
				formatter = new CompareGridValueFormatter();
			var split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
			split.Panel1.Controls.Add(tables);
			split.Panel2.Controls.Add(rows);
			tables.SelectionChanged += (s, e) => ShowRows();
			var tools = new ToolStrip();
			tools.Items.Add("Refresh", null, (s, e) => StartComparison(true));
			tools.Items.Add("Synchronize", null, (s, e) => Synchronize());
			tools.Items.Add("Columns...", null, (s, e) =>
			{
				// RowsView exists only after ShowRows has built the row grid at least once.
				if (RowsView != null)
					using (var form = new Devart.DbForge.Compare.UI.Forms.DataComparison.CompareFormCustomizeColumns(RowsView, true, false, ComparisonState.None))
						form.ShowDialog(view);
			});
			// Created after the toolbar lambdas but before they can run; they read this field when
			// clicked.
			view = new UserControl();
			view.Controls.Add(split);
			view.Controls.Add(tools);
			// Set before RefreshView, which does nothing while Window is null.
			Window = view;
			RefreshView();
			return view;
		}

		private UserControl view;

		public Data.Synchronization.DataSynchronization GetSynchronization()
		{
			// A new synchronization is built on each call and replaces Synchronization, so it
			// always uses the current result and options.
			var synchronization = new Data.Synchronization.DataSynchronization { DocumentBaseName = Path.GetFileNameWithoutExtension(Name) };
			synchronization.Initialize(DataComparison.DataResult, Comparison.Options, Comparison.SourceProvider, Comparison.TargetProvider);
			Synchronization = synchronization;
			return synchronization;
		}

		public DialogResult Synchronize()
		{
			using (var wizard = Container.Resolve<DataSynchronizationWizard>())
			{
				wizard.Synchronization = GetSynchronization();
				// A new document has no file name yet, so the wizard gets null instead.
				wizard.DocumentFileName = IsNew ? null : FileName;
				var result = wizard.Run(view?.FindForm());
				// After an executed run the target data has changed, so the comparison is
				// recomputed.
				if (result == DialogResult.OK && Comparison.Options.GetValue<SynchronizeType>("SynchronizeType") == SynchronizeType.Execute)
					StartComparison(true);
				return result;
			}
		}

		public override void Save(string fileName)
		{
			XElement Side(string name, IMetadataProvider p)
			{
				// Only the connection name and schema are written; Load looks the connection up
				// again by that name.
				var connection = (MySqlDataConnection)((DatabaseMetadataProvider)p).Connection;
				return new XElement(name, new XAttribute("Connection", connection.Name ?? ""), new XAttribute("Schema", p.SchemaName));
			}
			new XDocument(new XElement("DataComparison", Side("Source", Comparison.SourceProvider), Side("Target", Comparison.TargetProvider),
				new XElement("Options", ComparisonOptionsContainer.OptionValues(((ComparisonOptionsContainer)Comparison.Options).ComparisonOptions).Select(v => new XElement("Option", new XAttribute("Name", v.Key), v.Value))),
				new XElement("Tables", DataComparison.TableFilter?.Select(t => new XElement("Table", t)))) ).Save(fileName);
		}

		public override void Load(string fileName)
		{
			var root = XDocument.Load(fileName).Root;
			IMetadataProvider Side(XElement e)
			{
				// The name must match a saved connection, otherwise loading fails with this
				// exception before any comparison runs.
				var connection = MySqlConnectionsOptionGroup.Current?.Find((string)e.Attribute("Connection")) ?? throw new InvalidOperationException("No saved connection " + (string)e.Attribute("Connection"));
				return new DatabaseMetadataProvider(connection.Name, connection) { SchemaName = (string)e.Attribute("Schema") };
			}
			var options = new ComparisonOptionsContainer(SchemaComparisonOptions.FromOptions(Container.Resolve<DataComparisonOptionGroup>()), SchemaComparisonOptions.FromOptions(Container.Resolve<DataSynchronizationOptionGroup>()));
			// Each stored option is set by name on a container built from the default comparison
			// and synchronization option groups.
			foreach (var option in root.Element("Options").Elements("Option"))
				options.SetValue((string)option.Attribute("Name"), option.Value);
			var tableNames = root.Element("Tables").Elements("Table").Select(t => t.Value).ToList();
			Comparison = new DataComparison.DataComparison
			{
				SourceProvider = Side(root.Element("Source")),
				TargetProvider = Side(root.Element("Target")),
				Options = options,
				TableFilter = tableNames.Count == 0 ? null : tableNames,
				ErrorProvider = this
			};
			FileName = fileName;
			// A loaded document always recomputes its result.
			StartComparison(true);
		}

		public override void Dispose()
		{
			// The formatter is released before the base disposes the comparison and the view.
			formatter?.Dispose();
			base.Dispose();
		}
	}
}
