/*
 * Keeps one comparison per open document, runs it and shows the result in a WinForms view.
 * StartComparison calls the subclass's RunComparison only on a restart or when there is no result
 * yet. Any exception goes through ShowError into LastError and a message box, and RefreshView runs
 * afterwards either way. The schema document saves its sides, options, type filter and schema
 * mapping as XML, and Load builds a new comparison from that XML before comparing again. Its view
 * lists the paired objects and shows the selected pair's DDL, and its toolbar buttons call back
 * into the document to refresh, edit or synchronize.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Devart.DbForge.Compare.Wizards;
using Devart.DbForge.Controls;
using Devart.DbForge.Data;
using Devart.DbForge.MySql;
using Devart.Shell;

namespace Devart.DbForge.Compare
{
	/// <summary>
	/// A document that owns a comparison, runs it and shows its result.
	/// </summary>
	public abstract class ComparisonDocument<T> : IDocument, IComparisonErrorProvider where T : class, IComparisonObject
	{
		/// <summary>
		/// Explicit display name; while it is null, Name falls back to the file part of FileName,
		/// so "C:\work\sakila.scomp" shows as "sakila.scomp".
		/// </summary>
		private string name;

		protected ComparisonDocument(IIocContainer container)
		{
			Container = container;
		}

		protected IIocContainer Container { get; }
		public DatabaseComparison Comparison { get; set; }
		public string Name { get => name ?? Path.GetFileName(FileName); set => name = value; }
		public string FileName { get; set; }
		public bool IsNew { get; set; }
		public bool Modified { get; private set; }
		public event EventHandler ModifiedChanged;
		public DatabaseSynchronization Synchronization { get; protected set; }

		/// <summary>
		/// The view once a window shows the document.
		/// </summary>
		public Control Window { get; protected set; }

		/// <summary>
		/// The last error the comparison reported.
		/// </summary>
		public string LastError { get; private set; }

		/// <summary>
		/// Raises ModifiedChanged only when the flag actually flips, so setting the same value
		/// twice notifies listeners once.
		/// </summary>
		public void SetModified(bool modified)
		{
			if (Modified == modified)
				return;
			Modified = modified;
			ModifiedChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Always records the message in LastError, but shows a box only once CreateView has set
		/// Window, because the box needs the window's form as owner.
		/// </summary>
		public void ShowError(string message)
		{
			LastError = message;
			if (Window != null)
				ServiceManager.Messages?.ShowError(Window.FindForm(), message);
		}

		/// <summary>
		/// Runs the comparison when asked to or when it has no result yet, then shows the result.
		/// </summary>
		public void StartComparison(bool restart)
		{
			// A restart always recomputes; otherwise an empty object list is read as "never
			// compared", so an existing result is just redisplayed.
			if (restart || Comparison.Result.ComparisonObjects.Count == 0)
			{
				// Cleared before each run so LastError only reflects this run's failure.
				LastError = null;
				try
				{
					RunComparison();
				}
				catch (Exception e)
				{
					// Errors from the run are reported instead of thrown, so the view is still
					// refreshed below with whatever result the comparison holds.
					ShowError(e.Message);
				}
			}
			RefreshView();
		}

		protected abstract void RunComparison();

		protected abstract void RefreshView();

		public abstract Control CreateView();

		public abstract void Load(string fileName);

		public abstract void Save(string fileName);

		/// <summary>
		/// Disposes the comparison before the view; either may be null if the document was never
		/// loaded or shown.
		/// </summary>
		public virtual void Dispose()
		{
			Comparison?.Dispose();
			Window?.Dispose();
		}
	}

	/// <summary>
	/// The .scomp document: a schema comparison's setup and its result.
	/// </summary>
	public class SchemaComparisonDocument : ComparisonDocument<SchemaComparisonObject>
	{
		/// <summary>
		/// Stays null until CreateView runs; RefreshView and the wizards' owner form use the
		/// null-conditional on it.
		/// </summary>
		private SchemaComparisonView view;

		public SchemaComparisonDocument(IIocContainer container, DocumentData data) : base(container)
		{
		}

		/// <summary>
		/// Typed access to Comparison; the cast throws if another kind of comparison was assigned.
		/// </summary>
		public SchemaComparison SchemaComparison => (SchemaComparison)Comparison;

		protected override void RunComparison()
		{
			SchemaComparison.Compare();
			// Passes the fresh result to the synchronization, which GetSynchronization has just
			// pointed at the current comparison.
			GetSynchronization().OnComparisonChanged(null, SchemaComparison);
		}

		/// <summary>
		/// Created once and then reused, but every call re-points it at the current comparison,
		/// providers and options, because Load can replace Comparison after the first call.
		/// </summary>
		public SchemaSynchronization GetSynchronization()
		{
			if (Synchronization == null)
				Synchronization = new SchemaSynchronization();
			var synchronization = (SchemaSynchronization)Synchronization;
			synchronization.Comparison = SchemaComparison;
			synchronization.SourceProvider = Comparison.SourceProvider;
			synchronization.TargetProvider = Comparison.TargetProvider;
			synchronization.Options = Comparison.Options;
			// The base name for generated output; "sakila.scomp" gives "sakila".
			synchronization.DocumentBaseName = Path.GetFileNameWithoutExtension(Name);
			return synchronization;
		}

		protected override void RefreshView() => view?.ShowResult(SchemaComparison);

		public override Control CreateView()
		{
			view = new SchemaComparisonView(this);
			// Window must be set before RefreshView so that ShowError can find an owner form.
			Window = view;
			RefreshView();
			return view;
		}

		/// <summary>
		/// Opens the comparison wizard on this document's settings.
		/// </summary>
		public DialogResult Edit()
		{
			// Works on a fresh comparison that receives copies of the settings, with cloned
			// options, so the wizard edits a copy instead of the running comparison.
			var comparison = (SchemaComparison)Container.Resolve<ISchemaComparison>();
			Comparison.CopyTo(comparison);
			using (var wizard = Container.Resolve<SchemaComparisonWizard>())
			{
				wizard.SetProperty("Comparison", comparison);
				wizard.Document = this;
				return wizard.Run(view?.FindForm());
			}
		}

		public DialogResult Synchronize()
		{
			using (var wizard = Container.Resolve<SchemaSynchronizationWizard>())
			{
				wizard.Synchronization = GetSynchronization();
				var result = wizard.Run(view?.FindForm());
				// After a run that executed the script, the target has changed, so the comparison
				// is recomputed to show the new state.
				if (result == DialogResult.OK && Comparison.Options.GetValue<SynchronizeType>("SynchronizeType") == SynchronizeType.Execute)
					StartComparison(true);
				return result;
			}
		}

		public override void Save(string fileName)
		{
			var options = (ComparisonOptionsContainer)Comparison.Options;
			var mapping = (Comparison as ISchemaMappingProvider)?.SchemaMapping.MappingData;
			// Each option value is written as invariant text through its type's converter; null
			// values use the string converter, and ?? "" keeps the element text non-null.
			new XDocument(new XElement("SchemaComparison",
				SaveProvider("Source", Comparison.SourceProvider),
				SaveProvider("Target", Comparison.TargetProvider),
				new XElement("Options", options.Values.Select(v => new XElement("Option", new XAttribute("Name", v.Key),
					TypeDescriptor.GetConverter(v.Value?.GetType() ?? typeof(string)).ConvertToInvariantString(v.Value) ?? "")) ),
				new XElement("Filter", SchemaComparison.ObjectTypeFilter is string[] types ? string.Join(",", types) : ""),
				new XElement("Mapping", mapping?.SchemasMap.SelectMany(p => p.Value.Select(t => new XElement("Schema", new XAttribute("Source", p.Key), new XAttribute("Target", t.TargetSchema ?? "")))))
			)).Save(fileName);
		}

		/// <summary>
		/// Type and Schema are always written; connection details are added only for a database
		/// side with a MySQL connection, and Folder only for a script folder side.
		/// </summary>
		private static XElement SaveProvider(string side, IMetadataProvider provider)
		{
			var element = new XElement(side, new XAttribute("Type", provider.Type), new XAttribute("Schema", provider.SchemaName ?? ""));
			if (provider is DatabaseMetadataProvider database && database.Connection is MySqlDataConnection connection)
				element.Add(new XAttribute("Connection", connection.Name ?? ""), new XAttribute("Host", connection.Host ?? ""), new XAttribute("Port", connection.Port), new XAttribute("User", connection.User ?? ""));
			if (provider is IScriptFolderMetadataProvider folder)
				element.Add(new XAttribute("Folder", folder.FolderPath ?? ""));
			return element;
		}

		private IMetadataProvider LoadProvider(XElement element)
		{
			// Enum.Parse turns the saved Type text back into the storage type that SaveProvider
			// wrote.
			var type = (StorageTypes)Enum.Parse(typeof(StorageTypes), (string)element.Attribute("Type"));
			var schema = (string)element.Attribute("Schema");
			if (type == StorageTypes.Database)
			{
				// Prefers the saved connection with the stored name; only when none is found is a
				// connection built from the host, port and user in the file.
				var connection = MySqlConnectionsOptionGroup.Current?.Find((string)element.Attribute("Connection")) ?? new MySqlDataConnection
				{
					Name = (string)element.Attribute("Connection"),
					Host = (string)element.Attribute("Host"),
					Port = (int)element.Attribute("Port"),
					User = (string)element.Attribute("User")
				};
				return new DatabaseMetadataProvider(connection.Name, connection) { SchemaName = schema };
			}
			// Every storage type other than Database is read back as a script folder side.
			var provider = Container.Resolve<IScriptFolderMetadataProvider>();
			provider.FolderPath = (string)element.Attribute("Folder");
			provider.SchemaName = schema;
			return provider;
		}

		public override void Load(string fileName)
		{
			var root = XDocument.Load(fileName).Root;
			var comparison = (SchemaComparison)Container.Resolve<ISchemaComparison>();
			comparison.SourceProvider = LoadProvider(root.Element("Source"));
			comparison.TargetProvider = LoadProvider(root.Element("Target"));
			var options = new SchemaComparisonOptions(Container);
			// Options the current options object does not support are skipped, so stored names it
			// doesn't know are ignored.
			foreach (var option in root.Element("Options").Elements("Option"))
				if (options.IsOptionSupported((string)option.Attribute("Name")))
					options.SetValue((string)option.Attribute("Name"), option.Value);
			comparison.Options = options;
			var filter = (string)root.Element("Filter");
			// "TABLE,VIEW" becomes { "TABLE", "VIEW" }, and an empty or missing Filter becomes
			// null.
			comparison.ObjectTypeFilter = string.IsNullOrEmpty(filter) ? null : filter.Split(',');
			if (comparison is ISchemaMappingProvider mapping)
			{
				// The mapping is rebuilt from scratch and grouped by Source, since Save writes one
				// Schema element per source-target pair.
				mapping.SchemaMapping.MappingData.SchemasMap.Clear();
				foreach (var schema in root.Element("Mapping").Elements("Schema"))
				{
					var source = (string)schema.Attribute("Source");
					if (!mapping.SchemaMapping.MappingData.SchemasMap.TryGetValue(source, out var targets))
						mapping.SchemaMapping.MappingData.SchemasMap[source] = targets = new System.Collections.Generic.List<SchemaMappingObject>();
					targets.Add(new SchemaMappingObject { TargetSchema = (string)schema.Attribute("Target") });
				}
			}
			// The old comparison is disposed only after the new one is fully built, so a parse
			// failure above leaves the document unchanged.
			Comparison?.Dispose();
			Comparison = comparison;
			// Routes errors the comparison reports back into this document's ShowError.
			Comparison.ErrorProvider = this;
			FileName = fileName;
			// A loaded document always compares at once, so its stored result is never reused.
			StartComparison(true);
		}
	}

	/// <summary>
	/// The objects of a schema comparison with their status, and the DDL of the selected one on both sides.
	/// </summary>
	public class SchemaComparisonView : UserControl
	{
		private readonly SchemaComparisonDocument document;
		private readonly ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false };
		private readonly TextBox sourceDdl = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, WordWrap = false, Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 9) };
		private readonly TextBox targetDdl = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, WordWrap = false, Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 9) };

		public SchemaComparisonView(SchemaComparisonDocument document)
		{
			this.document = document;
			foreach (var column in new[] { "Status", "Type", "Source", "Target" })
				list.Columns.Add(column, 160);
			// Changing the selection redraws both DDL panes from the Tag of the first selected
			// item.
			list.SelectedIndexChanged += (s, e) => ShowDdl();
			var ddl = new SplitContainer { Dock = DockStyle.Fill };
			ddl.Panel1.Controls.Add(sourceDdl);
			ddl.Panel2.Controls.Add(targetDdl);
			// The object list sits above and the two DDL panes below, with source on the left and
			// target on the right.
			var split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal, SplitterDistance = 200 };
			split.Panel1.Controls.Add(list);
			split.Panel2.Controls.Add(ddl);
			var tools = new ToolStrip();
			tools.Items.Add("Refresh", null, (s, e) => document.StartComparison(true));
			tools.Items.Add("Edit Comparison", null, (s, e) => document.Edit());
			tools.Items.Add("Synchronize", null, (s, e) => document.Synchronize());
			Controls.Add(split);
			Controls.Add(tools);
		}

		public ListView Objects => list;

		public void ShowResult(SchemaComparison comparison)
		{
			list.Items.Clear();
			// Sorts by status in enum order (Equal, Different, OnlyInSource, OnlyInTarget), then
			// by type and name; Tag keeps the object for ShowDdl.
			foreach (var o in comparison.Result.ComparisonObjects.OfType<SchemaComparisonObject>().OrderBy(o => o.Status).ThenBy(o => o.ObjectType).ThenBy(o => o.Name))
				list.Items.Add(new ListViewItem(new[] { o.Status.ToString(), o.ObjectType, o.Source?.Name ?? "", o.Target?.Name ?? "" }) { Tag = o });
			// Clearing the items drops the selection, so this empties both panes after each
			// refresh.
			ShowDdl();
		}

		private void ShowDdl()
		{
			var o = list.SelectedItems.Count > 0 ? (SchemaComparisonObject)list.SelectedItems[0].Tag : null;
			// A multiline TextBox breaks lines only on the platform newline, so "\n" is converted;
			// a missing side shows as empty.
			sourceDdl.Text = o?.Source?.Ddl?.Replace("\n", Environment.NewLine) ?? "";
			targetDdl.Text = o?.Target?.Ddl?.Replace("\n", Environment.NewLine) ?? "";
		}
	}
}
