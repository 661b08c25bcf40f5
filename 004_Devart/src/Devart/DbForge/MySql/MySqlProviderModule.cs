/*
 * Connects the MySQL provider to the shell and adds its commands. Attach keeps the shell and
 * registers this module in the provider's container, and registers SqlDocument as the IDocument of
 * SqlDocumentFactory's container. NewSql asks for a connection and database, then creates a
 * numbered SQL document bound to them and opens its window. The ExecuteScript command asks for a
 * connection, a database and a file, confirms warnings about the text and then hands it to the
 * static ExecuteScript, which borrows a session for the run and always returns it.
 */
using System;
using System.IO;
using System.Data;
using System.Windows.Forms;
using Devart.DbForge.Data;
using Devart.Shell;
using Devart.Shell.Core.Interfaces.Services.Command;
using Devart.Shell.Integration.Interfaces;

namespace Devart.DbForge.MySql
{
	/// <summary>
	/// The MySQL provider: it fills the provider's container with the MySQL services.
	/// </summary>
	public class MySqlProviderModule : IModuleBase, IModuleCommands
	{
		/// <summary>
		/// Numbers the new SQL documents of this module instance and is never reset; a cancelled
		/// dialog uses no number.
		/// </summary>
		private int sqlCount;

		protected IShellIntegration Shell { get; private set; }

		protected IocContainer Container { get; private set; }

		public virtual void Attach(IShellIntegration shellIntegration)
		{
			Shell = shellIntegration;
			Container = ServiceManager.GetContainer(Constants.MySqlProviderId);
			Container.RegisterInstance<MySqlProviderModule>(this);
			// SqlDocumentFactory.Id is parsed as a GUID here, so that constant must stay a valid
			// GUID string.
			ServiceManager.GetContainer(new Guid(SqlDocumentFactory.Id)).Register<SqlDocument, IDocument>();
		}

		public virtual void Detach()
		{
			Shell = null;
		}

		public virtual void RegisterCommands(ICommandsIntegration commands)
		{
			void Add(string name, string group, string text, string bar, int position, Action execute)
			{
				// The second text drops the mnemonic '&' and any "...", so "&Connection
				// Manager..." becomes "Connection Manager ".
				commands.Add(name, group, group, text, text.Replace("&", string.Empty).Replace("...", string.Empty), -1, CommandBehaviour.None);
				ServiceManager.GetService<ICommandHandlerRegistrator>()?.RegisterCommandHandlers(name, group, (ICommand c, ref CommandStatus s, object p) => execute(), null);
				// With a null bar the command is registered with no menu entry, as ExecuteScript
				// is.
				if (bar != null)
					ServiceManager.CommandBars?.AddBarControl(CommandBarControlType.Menu, name, group, bar, position, null);
			}
			Add("ConnectionManager", "Database", "&Connection Manager...", "CRDatabaseMenu", 3010, ShowConnectionManager);
			Add("NewSql", "Standard", "&New SQL", "CRFileMenu", 50, NewSql);
			// The bars that show ExecuteScript are set up by the program's CommandBarRegistrar.
			Add("ExecuteScript", "ScriptExecution", "&Execute Script...", null, 0, ExecuteScript);
		}

		private static IWin32Window Owner => ServiceManager.Shell?.MainWindow;

		public void ShowConnectionManager()
		{
			using (var dialog = new ConnectionManagerDialog(MySqlConnectionsOptionGroup.Current))
				dialog.ShowDialog(Owner);
		}

		public void NewSql()
		{
			using (var dialog = new ConnectionChooserDialog("New SQL", false))
			{
				if (dialog.ShowDialog(Owner) != DialogResult.OK)
					return;
				// The pre-increment makes the first name "SQL1.sql".
				var document = (SqlDocument)ServiceManager.Documents.CreateDocument("SQL" + ++sqlCount + ".sql", null);
				document.Bind(dialog.Connection, dialog.Database);
				ServiceManager.Windows.CreateDocumentWindow(document);
			}
		}

		public void ExecuteScript()
		{
			using (var dialog = new ConnectionChooserDialog("Execute Script", true))
			{
				if (dialog.ShowDialog(Owner) != DialogResult.OK)
					return;
				var sql = File.ReadAllText(dialog.FileName);
				// The warnings are checked against the text that was read, so the file is read
				// before anything runs.
				if (!ExecutionHooks.ConfirmWarnings(Owner, sql))
					return;
				try
				{
					var result = ExecuteScript(dialog.Connection, dialog.Database, sql);
					// A server error comes back in the result rather than as an exception, so the
					// icon follows result.Error; other exceptions reach the catch below.
					MessageBox.Show(Owner, result.Summary, "Execute Script", MessageBoxButtons.OK, result.Error == null ? MessageBoxIcon.Information : MessageBoxIcon.Error);
				}
				catch (Exception e)
				{
					MessageBox.Show(Owner, e.Message, "Execute Script", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Runs a script on a session of the connection switched to the database.
		/// </summary>
		public static SqlScriptResult ExecuteScript(MySqlDataConnection connection, string database, string sql)
		{
			// The finally returns the session even when Run throws; unlike SqlDocument, this
			// method never closes the session.
			var session = (IDbConnection)connection.LockConnection(new LockConnectionContext(database));
			try
			{
				return SqlScriptRunner.Run(session, sql);
			}
			finally
			{
				connection.UnlockConnection(session);
			}
		}
	}
}
