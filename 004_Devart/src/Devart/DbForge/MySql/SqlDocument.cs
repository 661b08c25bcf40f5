/*
 * Registers a document type for .sql files under the MySQL provider and implements it. SqlDocument
 * holds the text, the file, the bound connection and database, and a session that Execute takes
 * from the connection on first use and keeps across runs. Bind and Dispose both end that session:
 * they run ExecutionHooks.EndSession, close the session and return it to the connection, so each
 * new binding starts on a fresh session. SqlDocumentView edits the text, runs it with F5 or a
 * toolbar button, and shows the last result set in a grid with messages below it.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Devart.DbForge.Data;
using Devart.Shell;

namespace Devart.DbForge.MySql
{
	[DocumentFactory(Id, Feature = "Provider")]
	[DocumentFactoryExtension(Extension = "sql")]
	[DocumentFactoryFilter(Name = nameof(Filter), Resource = typeof(SqlDocumentFactory), Usage = FilterUsages.All)]
	public class SqlDocumentFactory : DocumentFactory
	{
		/// <summary>
		/// MySqlProviderModule.Attach parses this value with new Guid, so it must stay a valid GUID
		/// string.
		/// </summary>
		public const string Id = "6D0F3C2A-3B7E-4E55-9A7C-2F1B8E4C9D10";

		internal static string Filter => "SQL files (*.sql)|*.sql";

		public SqlDocumentFactory() : base(Constants.MySqlProviderId)
		{
		}
	}

	/// <summary>
	/// A SQL text bound to a connection and database; it runs on a session of its own, held until
	/// the document closes.
	/// </summary>
	public class SqlDocument : IDocument
	{
		private bool modified;

		public SqlDocument(DocumentData data)
		{
		}

		public string Name => Path.GetFileName(FileName);
		public string FileName { get; set; }
		public bool IsNew { get; set; }
		public bool Modified => modified;
		public string Text { get; set; } = string.Empty;
		public MySqlDataConnection Connection { get; private set; }
		public string Database { get; private set; }
		public IDbConnection Session { get; private set; }

		public event EventHandler ModifiedChanged;
		public event EventHandler BindingChanged;

		/// <summary>
		/// The editor calls this on every keystroke, so the event is raised only when the flag
		/// actually flips.
		/// </summary>
		public void SetModified(bool value)
		{
			if (modified == value)
				return;
			modified = value;
			ModifiedChanged?.Invoke(this, EventArgs.Empty);
		}

		public Control CreateView() => new SqlDocumentView(this);

		public void Load(string fileName) => Text = File.ReadAllText(fileName);

		public void Save(string fileName) => File.WriteAllText(fileName, Text);

		public void Bind(MySqlDataConnection connection, string database)
		{
			// The old session is ended while Connection still names its owner, so it goes back to
			// the connection it came from.
			EndSession();
			Connection = connection;
			Database = database;
			BindingChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Runs the text statement by statement on the document's session, opened on first use.
		/// </summary>
		public SqlScriptResult Execute(string sql)
		{
			// Connection must be bound first, and SqlDocumentView.Execute sees to that. The
			// session is kept, so session state carries from run to run until Bind or Dispose.
			Session = Session ?? (IDbConnection)Connection.LockConnection(new LockConnectionContext(Database));
			return SqlScriptRunner.Run(Session, sql);
		}

		private void EndSession()
		{
			if (Session == null)
				return;
			try
			{
				ExecutionHooks.EndSession(ServiceManager.Shell?.MainWindow, Connection, Session);
			}
			finally
			{
				// A closed session is dropped, so an uncommitted transaction never reaches another user.
				Session.Close();
				Connection.UnlockConnection(Session);
				// Cleared last, so the next Execute locks a new session.
				Session = null;
			}
		}

		public void Dispose() => EndSession();
	}

	public class SqlDocumentView : UserControl
	{
		private readonly SqlDocument document;
		private readonly TextBox editor = new TextBox { Multiline = true, AcceptsTab = true, AcceptsReturn = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericMonospace, 10) };
		private readonly DataGridView grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false };
		private readonly TextBox messages = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Bottom, Height = 90 };
		private readonly ToolStripLabel binding = new ToolStripLabel();

		public SqlDocumentView(SqlDocument document)
		{
			this.document = document;
			var split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal, SplitterDistance = 250 };
			split.Panel1.Controls.Add(editor);
			split.Panel2.Controls.Add(grid);
			split.Panel2.Controls.Add(messages);
			var toolbar = new ToolStrip();
			toolbar.Items.Add(new ToolStripButton("Execute (F5)", null, (s, e) => Execute()) { Name = "Execute" });
			toolbar.Items.Add(new ToolStripButton("Connection...", null, (s, e) => Choose()) { Name = "Connection" });
			toolbar.Items.Add(binding);
			// Controls added later dock first, so the toolbar takes the top strip and the split
			// fills the rest.
			Controls.Add(split);
			Controls.Add(toolbar);
			Load += (s, e) => split.SplitterDistance = Height / 2;
			// The text is set before the TextChanged handler is attached, so it doesn't mark the
			// document modified.
			editor.Text = document.Text;
			editor.TextChanged += (s, e) =>
			{
				document.Text = editor.Text;
				document.SetModified(true);
			};
			editor.KeyDown += (s, e) =>
			{
				if (e.KeyCode == Keys.F5)
					Execute();
			};
			document.BindingChanged += (s, e) => ShowBinding();
			ShowBinding();
		}

		/// <summary>
		/// A connection named Dev bound to shop shows "Dev / shop".
		/// </summary>
		private void ShowBinding() => binding.Text = document.Connection == null ? "(no connection)" : document.Connection.Name + " / " + document.Database;

		private bool Choose()
		{
			using (var dialog = new ConnectionChooserDialog("SQL Document Connection", false))
			{
				if (dialog.ShowDialog(this) != DialogResult.OK)
					return false;
				document.Bind(dialog.Connection, dialog.Database);
				return true;
			}
		}

		public void Execute()
		{
			// With no connection the chooser opens first, and a cancel there or at the warnings
			// stops the run.
			if ((document.Connection == null && !Choose()) || !ExecutionHooks.ConfirmWarnings(this, editor.Text))
				return;
			try
			{
				var result = document.Execute(editor.Text);
				// When no statement returned rows, Rows is null and the grid is emptied.
				grid.DataSource = result.Rows;
				messages.Text = string.Join(Environment.NewLine, result.Messages) + Environment.NewLine + result.Summary;
			}
			catch (Exception e)
			{
				messages.Text = e.Message;
			}
		}
	}
}
