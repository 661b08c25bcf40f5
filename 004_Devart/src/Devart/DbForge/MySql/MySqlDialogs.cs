/*
 * Windows Forms dialogs for MySQL connections, plus the execution listener hooks. MySqlDialog lays
 * out a two-column table of labelled rows over a right-to-left button bar and grows by 30 pixels
 * per row; the connection, connection manager and chooser dialogs build on it. The manager edits
 * the cached list of MySqlConnectionsOptionGroup in place and saves after each change, while the
 * connection dialog copies fields into the edited object only after a test session opens.
 * ExecutionHooks ask the shell container for optional warning and transaction services before and
 * after a script run.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Devart.DbForge.ExecutionListener.Interfaces;
using Devart.Shell;

namespace Devart.DbForge.MySql
{
	/// <summary>
	/// A dialog of labelled rows over a row of buttons.
	/// </summary>
	public class MySqlDialog : Form
	{
		/// <summary>
		/// Labels go in a fixed 110-pixel first column and controls fill the second; AddRow adds
		/// the label and then the control, so the cells fill row by row.
		/// </summary>
		private readonly TableLayoutPanel rows = new TableLayoutPanel { Dock = DockStyle.Top, ColumnCount = 2, AutoSize = true, Padding = new Padding(8) };
		/// <summary>
		/// Right to left: the first button added ends up rightmost, for example Cancel in the
		/// connection dialog, with OK and Test to its left.
		/// </summary>
		protected readonly FlowLayoutPanel Buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, WrapContents = false, Height = 40, Padding = new Padding(4) };

		public MySqlDialog(string caption)
		{
			Text = caption;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = false;
			ClientSize = new Size(460, 120);
			rows.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110));
			rows.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
			Controls.Add(rows);
			Controls.Add(Buttons);
		}

		protected T AddRow<T>(string label, T control) where T : Control
		{
			control.Dock = DockStyle.Fill;
			rows.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			rows.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
			rows.Controls.Add(control);
			// The height grows by 30 for each row, so the connection dialog's six rows give 120 +
			// 180 = 300.
			ClientSize = new Size(ClientSize.Width, ClientSize.Height + 30);
			return control;
		}

		protected Button AddButton(string text, EventHandler click, DialogResult result = DialogResult.None)
		{
			// A button whose DialogResult is not None closes the modal dialog with that result
			// when clicked.
			var button = new Button { Text = text, DialogResult = result, Width = 84 };
			if (click != null)
				button.Click += click;
			Buttons.Controls.Add(button);
			return button;
		}

		protected static IWin32Window Owner => ServiceManager.Shell?.MainWindow;

		protected void ShowError(string text) => MessageBox.Show(this, text, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
	}

	/// <summary>
	/// Edits one connection; OK keeps it only when a session opens with it.
	/// </summary>
	public class MySqlConnectionDialog : MySqlDialog
	{
		private readonly TextBox name, host, port, user, password, database;
		private readonly MySqlDataConnection connection;

		public MySqlConnectionDialog(MySqlDataConnection connection) : base("MySQL Connection")
		{
			// The edited object itself is kept here and is changed only by Accept.
			this.connection = connection;
			name = AddRow("Name:", new TextBox { Text = connection.Name });
			host = AddRow("Host:", new TextBox { Text = connection.Host });
			port = AddRow("Port:", new TextBox { Text = connection.Port.ToString() });
			user = AddRow("User:", new TextBox { Text = connection.User });
			password = AddRow("Password:", new TextBox { Text = connection.Password, UseSystemPasswordChar = true });
			database = AddRow("Database:", new TextBox { Text = connection.Database });
			AddButton("Cancel", null, DialogResult.Cancel);
			AcceptButton = AddButton("OK", (s, e) => Accept());
			AddButton("Test", (s, e) => ShowTest(Read()));
		}

		private MySqlDataConnection Read()
		{
			// A port that is not a number reads as 0.
			int.TryParse(port.Text, out var number);
			// Name, host and database are trimmed; user and password are taken exactly as typed.
			return new MySqlDataConnection { Name = name.Text.Trim(), Host = host.Text.Trim(), Port = number, User = user.Text, Password = password.Text, Database = database.Text.Trim() };
		}

		private void ShowTest(MySqlDataConnection candidate)
		{
			var error = candidate.Test();
			if (error == null)
				MessageBox.Show(this, "Test connection succeeded.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
			else
				ShowError(error);
		}

		private void Accept()
		{
			var candidate = Read();
			// An empty name is refused before any test; otherwise the candidate must open a
			// session, and its error text is shown if it cannot.
			var error = candidate.Name.Length == 0 ? "Enter a connection name." : candidate.Test();
			if (error != null)
			{
				ShowError(error);
				return;
			}
			// Only now are the fields copied into the caller's object, so Cancel or a failed test
			// leaves it as it was.
			connection.Name = candidate.Name;
			connection.Host = candidate.Host;
			connection.Port = candidate.Port;
			connection.User = candidate.User;
			connection.Password = candidate.Password;
			connection.Database = candidate.Database;
			// Setting DialogResult closes the modal dialog with OK.
			DialogResult = DialogResult.OK;
		}
	}

	/// <summary>
	/// Lists the saved connections; add, edit, test and delete them.
	/// </summary>
	public class ConnectionManagerDialog : MySqlDialog
	{
		private readonly ListBox list = new ListBox { Height = 200 };
		private readonly MySqlConnectionsOptionGroup options;

		public ConnectionManagerDialog(MySqlConnectionsOptionGroup options) : base("Connection Manager")
		{
			this.options = options;
			AddRow("Connections:", list);
			// Overrides the height AddRow gave, so the 200-pixel list fits.
			ClientSize = new Size(460, 280);
			AddButton("Close", null, DialogResult.Cancel);
			AddButton("Delete", (s, e) => Delete());
			AddButton("Test", (s, e) => Test());
			AddButton("Edit", (s, e) => Edit());
			AddButton("Add", (s, e) => Add());
			list.DoubleClick += (s, e) => Edit();
			Fill();
		}

		private MySqlDataConnection Selected => list.SelectedItem as MySqlDataConnection;

		private void Fill()
		{
			// The selection is kept by reference, which works because GetConnections returns the
			// same cached objects each time.
			var selected = Selected;
			list.Items.Clear();
			list.Items.AddRange(options.GetConnections().ToArray());
			list.SelectedItem = selected;
		}

		private void Add()
		{
			// A new entry is seeded from the default connection string and named after the count,
			// for example Connection3 when two are saved; it joins the list and is saved only on
			// OK.
			var connection = MySqlDataConnection.FromConnectionString("Connection" + (options.GetConnections().Count + 1), MySqlDataConnection.DefaultConnectionString);
			using (var dialog = new MySqlConnectionDialog(connection))
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					options.GetConnections().Add(connection);
					options.Save();
					Fill();
					list.SelectedItem = connection;
				}
		}

		private void Edit()
		{
			if (Selected == null)
				return;
			using (var dialog = new MySqlConnectionDialog(Selected))
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					// The dialog changed the selected object in place, so saving the list is
					// enough.
					options.Save();
					Fill();
				}
		}

		private void Test()
		{
			var error = Selected?.Test();
			if (Selected == null)
				return;
			if (error == null)
				MessageBox.Show(this, "Test connection succeeded.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
			else
				ShowError(error);
		}

		private void Delete()
		{
			// Nothing happens without a selection, or when the confirmation is not answered Yes.
			if (Selected == null || MessageBox.Show(this, "Delete connection " + Selected.Name + "?", Text, MessageBoxButtons.YesNo) != DialogResult.Yes)
				return;
			// Removed by reference from the cached list, then saved.
			options.GetConnections().Remove(Selected);
			options.Save();
			Fill();
		}
	}

	/// <summary>
	/// Chooses a connection and a database, and for a script run also the file.
	/// </summary>
	public class ConnectionChooserDialog : MySqlDialog
	{
		private readonly TextBox file;
		private readonly ComboBox connections = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
		/// <summary>
		/// The database box is editable, so a name that is not in the list can be typed.
		/// </summary>
		private readonly ComboBox databases = new ComboBox();

		public ConnectionChooserDialog(string caption, bool withFile) : base(caption)
		{
			if (withFile)
			{
				file = AddRow("Script file:", new TextBox());
				// The Browse button sits in a row with an empty label; both file rows exist only
				// when withFile is true, so FileName is null otherwise.
				AddRow(string.Empty, new Button { Text = "Browse..." }).Click += (s, e) => Browse();
			}
			AddRow("Connection:", connections);
			AddRow("Database:", databases);
			AddButton("Cancel", null, DialogResult.Cancel);
			AcceptButton = AddButton("OK", (s, e) => Accept());
			// Wired before the items are added, so selecting the first connection below also fills
			// its databases.
			connections.SelectedIndexChanged += (s, e) => FillDatabases();
			// With no option group the list stays empty, and OK then asks for a connection.
			connections.Items.AddRange(MySqlConnectionsOptionGroup.Current?.GetConnections().ToArray() ?? new object[0]);
			if (connections.Items.Count > 0)
				connections.SelectedIndex = 0;
		}

		public MySqlDataConnection Connection => connections.SelectedItem as MySqlDataConnection;
		public string Database => databases.Text.Trim();
		public string FileName => file?.Text;

		private void Browse()
		{
			using (var dialog = new OpenFileDialog { Filter = "SQL files (*.sql)|*.sql|All files (*.*)|*.*" })
				if (dialog.ShowDialog(this) == DialogResult.OK)
					file.Text = dialog.FileName;
		}

		private void FillDatabases()
		{
			databases.Items.Clear();
			// The connection's saved database is preset as text before the server's list is read.
			databases.Text = Connection?.Database ?? string.Empty;
			try
			{
				// A failing server query is shown as an error; the dialog stays usable with the
				// preset text.
				databases.Items.AddRange(Connection?.GetDatabases().ToArray() ?? new string[0]);
			}
			catch (Exception e)
			{
				ShowError(e.Message);
			}
		}

		private void Accept()
		{
			// A connection is always required; an existing file is required only when the file row
			// is shown.
			if (Connection == null)
				ShowError("Choose a connection; Connection Manager adds them.");
			else if (file != null && !File.Exists(file.Text))
				ShowError("Choose an existing script file.");
			else
				DialogResult = DialogResult.OK;
		}
	}

	/// <summary>
	/// The execution listener's checks: warnings before a run, open transactions when a session ends.
	/// </summary>
	public static class ExecutionHooks
	{
		/// <summary>
		/// False when the parser warns and the user cancels the run.
		/// </summary>
		public static bool ConfirmWarnings(IWin32Window owner, string sql)
		{
			// With no parser registered, or when it finds no warnings, the run goes ahead without
			// asking.
			if (!ServiceManager.Container.IsRegistered(typeof(IExecutionWarningsParser)))
				return true;
			var warnings = ServiceManager.Container.Resolve<IExecutionWarningsParser>().Parse(sql);
			if (warnings == null || warnings.Count == 0)
				return true;
			var text = string.Join(Environment.NewLine, warnings.Select(w => w.RuleDisplayName + ", line " + w.Line + ": " + w.Message));
			return MessageBox.Show(owner, text + Environment.NewLine + Environment.NewLine + "Execute anyway?", "Execution Warnings",
				MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
		}

		/// <summary>
		/// Asks to commit or roll back when the session has an open transaction that changed rows.
		/// </summary>
		public static void EndSession(IWin32Window owner, MySqlDataConnection connection, IDbConnection session)
		{
			// Without a transaction service the session ends with no question.
			if (!ServiceManager.Container.IsRegistered(typeof(IExecutionTransactionService)))
				return;
			var service = ServiceManager.Container.Resolve<IExecutionTransactionService>();
			// The connection is passed as the IDataConnectionSupport the service reads through; a
			// count of 0 ends here quietly.
			var count = service.GetOpenTransactionCount(connection, service.GetSessionIdentifier(session));
			if (count == 0)
				return;
			// A negative count means the state could not be read; the user is still asked, with a
			// wording that says so.
			var question = count < 0
				? "The open transactions of the document's session cannot be read. If one is open, commit it? (No rolls it back.)"
				: "The document has an open transaction. Commit it? (No rolls it back.)";
			var commit = MessageBox.Show(owner, question, "Open Transaction",
				MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
			using (var command = session.CreateCommand())
			{
				// Yes commits and No rolls back, on the same session the document used.
				command.CommandText = commit ? "COMMIT" : "ROLLBACK";
				command.ExecuteNonQuery();
			}
		}
	}
}
