/*
 * Runs the MySQL provider against a live server, taken from DATAGEN_MYSQL or a local default. It
 * saves a connection to an options file and finds it after a restart, reports the server's error
 * for a bad password, and runs scripts statement by statement, returning a count and the script
 * line of the first error. A bound SQL document keeps one session and is reopened at the next
 * start. Two tests call the splitter directly to fix how quotes, comments and DELIMITER lines
 * affect statement text and starting line.
 */
using System;
using System.IO;
using System.Linq;
using Devart.DbForge.MySql;
using Devart.Shell;
using Xunit;

namespace Tests
{
	public class MySqlProviderTests
	{
		private static MySqlDataConnection Server(string name = "local") => MySqlDataConnection.FromConnectionString(name,
			Environment.GetEnvironmentVariable("DATAGEN_MYSQL") ?? "Server=127.0.0.1;Port=3306;User Id=datagen;Password=datagen");

		private static string FreshDatabase(MySqlDataConnection connection)
		{
			// Eight hex characters of a new Guid give each run its own database; the name is put
			// into SQL unquoted, which works because it holds only letters, digits and an
			// underscore.
			var name = "dgtest_" + Guid.NewGuid().ToString("N").Substring(0, 8);
			// A null database runs the script with no default database selected.
			Assert.Null(MySqlProviderModule.ExecuteScript(connection, null, "CREATE DATABASE " + name).Error);
			return name;
		}

		[Fact]
		public void ConnectionsAreSavedWithTheOptionsAndListedAtTheNextStart()
		{
			// A new options file per test means the saved connection can only come from this test.
			var options = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
			using (new StartedShell(options))
			{
				MySqlConnectionsOptionGroup.Current.GetConnections().Add(Server("saved"));
				MySqlConnectionsOptionGroup.Current.Save();
			}
			using (new StartedShell(options))
			{
				var connection = MySqlConnectionsOptionGroup.Current.Find("saved");
				// The saved entry is named "saved" but must keep the default user. Test() returns
				// null on success, while the next test shows it returns the server's message on
				// failure.
				Assert.Equal(Server().User, connection.User);
				Assert.Null(connection.Test());
			}
		}

		[Fact]
		public void TestWithAWrongPasswordGivesTheServersError()
		{
			var connection = Server();
			connection.Password = "wrong";
			Assert.Contains("Access denied", connection.Test());
		}

		[Fact]
		public void ExecuteScriptRunsATwoStatementScriptIntoAFreshDatabase()
		{
			var connection = Server();
			var database = FreshDatabase(connection);
			// The semicolon inside 'x;y' must not split a statement, so Executed is 2 and the
			// value comes back whole.
			var result = MySqlProviderModule.ExecuteScript(connection, database, "CREATE TABLE t (a INT, s VARCHAR(20));\nINSERT INTO t VALUES (1, 'x;y'), (2, 'z');");
			Assert.Equal(2, result.Executed);
			Assert.Null(result.Error);
			var rows = MySqlProviderModule.ExecuteScript(connection, database, "SELECT s FROM t ORDER BY a").Rows;
			Assert.Equal(new object[] { "x;y", "z" }, rows.Rows.Cast<System.Data.DataRow>().Select(r => r[0]));
			MySqlProviderModule.ExecuteScript(connection, null, "DROP DATABASE " + database);
		}

		[Fact]
		public void AScriptStopsAtTheFirstErrorWithItsScriptLine()
		{
			var result = MySqlProviderModule.ExecuteScript(Server(), "mysql", "SELECT 1;\n\nSELECT 2\nFROM nowhere_at_all x WHERE;\nSELECT 3;");
			Assert.Equal(1, result.Executed);
			Assert.Equal(4, result.ErrorLine);
			Assert.Contains("SQL syntax", result.Error);
		}

		[Fact]
		public void ASqlDocumentRunsOnItsOwnSessionAndReopensAtTheNextStart()
		{
			var options = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
			var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sql");
			File.WriteAllText(file, string.Empty);
			using (var shell = new StartedShell(options))
			{
				var document = (SqlDocument)ServiceManager.Documents.CreateDocument(file, null);
				document.Bind(Server(), "mysql");
				// Two statements are counted, and the next call still sees @v = 5, so the document
				// reuses one session across Execute calls.
				Assert.Equal(2, document.Execute("SET @v = 5; SELECT 1").Executed);
				var row = document.Execute("SELECT @v, DATABASE()").Rows.Rows[0];
				// Converting to long keeps the check independent of the integer type the server
				// returns for @v.
				Assert.Equal(new object[] { 5L, "mysql" }, new[] { Convert.ToInt64(row[0]), row[1] });
				document.Text = "SELECT 42;";
				ServiceManager.Windows.CreateDocumentWindow(document);
				Assert.True(ServiceManager.Documents.SaveDocument(document));
				// The file is saved first, then the open documents are remembered in the options,
				// so the second start reopens it with the saved text.
				shell.Host.RememberOpenDocuments();
			}
			using (new StartedShell(options))
			{
				var document = (SqlDocument)ServiceManager.Documents.OpenDocuments.Single();
				Assert.Equal(file, document.FileName);
				Assert.Equal("SELECT 42;", document.Text);
			}
		}

		[Fact]
		public void SplitterKeepsQuotesAndCommentsInTheirStatements()
		{
			var statements = SqlScriptSplitter.Split("SELECT 'a;b', \"c\\\";d\" -- e;f\n;\n/* g; */ SELECT `h;i` # j;\n; -- k;\nSELECT 1;-- only a comment;\n");
			Assert.Equal(new[] { "SELECT 'a;b', \"c\\\";d\" -- e;f", "/* g; */ SELECT `h;i` # j;", "SELECT 1" }, statements.Select(s => s.Text));
			Assert.Equal(new[] { 1, 3, 5 }, statements.Select(s => s.Line));
		}

		[Fact]
		public void SplitterFollowsDelimiterLines()
		{
			var statements = SqlScriptSplitter.Split("DELIMITER //\nCREATE PROCEDURE p() BEGIN SELECT 1; SELECT ';'; END//\ndelimiter ;\nCALL p();");
			Assert.Equal(new[] { "CREATE PROCEDURE p() BEGIN SELECT 1; SELECT ';'; END", "CALL p()" }, statements.Select(s => s.Text));
			Assert.Equal(new[] { 2, 4 }, statements.Select(s => s.Line));
		}
	}
}
