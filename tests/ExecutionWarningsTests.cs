/*
 * Checks the execution-warnings parser on MySQL text, and the transaction service against a live
 * server. Warnings turns each parsed warning into a "rule:line:table" string, so each theory
 * compares one joined line per input. The parser is resolved once, through a shell started lazily,
 * and every theory shares it. The transaction tests open real sessions, change a row inside a
 * transaction and read the open-transaction count that the service reports for that session,
 * waiting between steps so the server's view can catch up.
 */
using System;
using System.Linq;
using Devart.DbForge.ExecutionListener.Interfaces;
using Devart.DbForge.MySql;
using Devart.Shell;
using Xunit;

namespace Tests
{
	public class ExecutionWarningsTests
	{
		/// <summary>
		/// The parser as the started program's container resolves it (feature ExecutionListener).
		/// </summary>
		static readonly Lazy<IExecutionWarningsParser> Parser = new Lazy<IExecutionWarningsParser>(() =>
		{
			// The shell is disposed right after the resolve, so the parser must keep working once
			// the shell that built it is gone; Lazy runs this at most once per test run.
			using (new StartedShell())
				return ServiceManager.Container.Resolve<IExecutionWarningsParser>();
		});

		/// <summary>
		/// Each warning as "rule:line:table", the table read back from the message.
		/// </summary>
		static string Warnings(string sql)
		{
			return string.Join("|", Parser.Value.Parse(sql.Replace("\\n", "\n")).Select(w =>
				w.RuleName + ":" + w.Line + ":" + w.Message.Split(' ').SkipWhile(s => s != "table").ElementAt(1)));
		}

		[Theory]
		[InlineData("DELETE FROM t", "MySqlDelete:1:t")]
		[InlineData("UPDATE t SET a=1", "MySqlUpdate:1:t")]
		[InlineData("SELECT 1;\\n\\nDELETE FROM t;\\nUPDATE u SET a=1;", "MySqlDelete:3:t|MySqlUpdate:4:u")]
		[InlineData("DELETE FROM t WHERE id=1", "")]
		[InlineData("CREATE TABLE c (id INT, p INT, FOREIGN KEY (p) REFERENCES t (id) ON DELETE CASCADE ON UPDATE SET NULL);", "")]
		[InlineData("INSERT INTO t (id, a) VALUES (1, 2) ON DUPLICATE KEY UPDATE a = 3;", "")]
		public void StatementWithoutWhereWarnsWithRuleLineAndTable(string sql, string expected)
		{
			Assert.Equal(expected, Warnings(sql));
			// Only a non-empty expectation has a warning at index 0, and its display name must be
			// one of the two fixed texts.
			if (expected.Length > 0)
				Assert.Contains(Parser.Value.Parse(sql.Replace("\\n", "\n"))[0].RuleDisplayName, new[] { "DELETE without WHERE", "UPDATE without WHERE" });
		}

		/// <summary>
		/// A nowarn comment (block, double dash or any letter case) silences only the next
		/// statement, unless a later endnowarn makes it a region. The sixth case shows a second
		/// nowarn still silencing DELETE FROM v even though endnowarn follows it. The last case
		/// shows that a "#" comment is not read as a marker.
		/// </summary>
		[Theory]
		[InlineData("/* nowarn */ DELETE FROM t;\\nDELETE FROM u;", "MySqlDelete:2:u")]
		[InlineData("-- nowarn\\nUPDATE t SET a=1;\\nUPDATE u SET a=1", "MySqlUpdate:3:u")]
		[InlineData("/*NOWARN*/ UPDATE t SET a=1;", "")]
		[InlineData("/* nowarn */ DELETE FROM a; DELETE FROM b; /* endnowarn */ DELETE FROM c;", "MySqlDelete:1:c")]
		[InlineData("/* nowarn */\\nUPDATE a SET x=1;\\nUPDATE b SET x=1;\\n/* endnowarn */\\nUPDATE c SET x=1;", "MySqlUpdate:5:c")]
		[InlineData("/* nowarn */ UPDATE t SET a=1;\\nDELETE FROM u;\\n/* nowarn */\\nDELETE FROM v;\\n/* endnowarn */", "MySqlDelete:2:u")]
		[InlineData("# nowarn\\nDELETE FROM t;", "MySqlDelete:2:t")]
		public void NowarnSilencesNextStatementOrRegion(string sql, string expected)
		{
			Assert.Equal(expected, Warnings(sql));
		}

		[Theory]
		// statement starts: only a DELETE/UPDATE that begins a statement is tracked
		[InlineData("REVOKE DELETE ON db.* FROM u;", "")]
		[InlineData("lbl: LOOP DELETE FROM t; END LOOP;", "MySqlDelete:1:t")]
		[InlineData("SELECT 'DELETE FROM t'; -- DELETE FROM u", "")]
		// the statement ends before its table or SET
		[InlineData("DELETE;", "")]
		[InlineData("UPDATE t;", "")]
		// end of text: one warning, also after a comment or before a delimiter on the next line
		[InlineData("DELETE FROM t;", "MySqlDelete:1:t")]
		[InlineData("DELETE FROM t -- all\\n;", "MySqlDelete:1:t")]
		[InlineData("UPDATE t SET a=1 WHERE id=2", "")]
		// a WHERE inside a subquery is not the statement's
		[InlineData("UPDATE t SET a=(SELECT 1 FROM u WHERE u.id=2);", "MySqlUpdate:1:t")]
		// names as written, modifiers skipped
		[InlineData("DELETE LOW_PRIORITY QUICK IGNORE FROM `db`.`t`", "MySqlDelete:1:`db`.`t`")]
		[InlineData("UPDATE LOW_PRIORITY t1 JOIN t2 ON t1.id = t2.id SET t1.a=1", "MySqlUpdate:1:t1")]
		[InlineData("DELETE t1 FROM t1 JOIN t2 ON t1.id = t2.id;", "MySqlDelete:1:t1")]
		// DELIMITER: ';' inside BEGIN...END still ends a statement
		[InlineData("DELIMITER $$\\nCREATE PROCEDURE p() BEGIN DELETE FROM t; END$$\\nDELIMITER ;\\nDELETE FROM u WHERE 1", "MySqlDelete:2:t")]
		public void RulesFollowStatementStructure(string sql, string expected)
		{
			Assert.Equal(expected, Warnings(sql));
		}
	}
}

namespace Tests
{
	public class ExecutionTransactionTests
	{
		/// <summary>
		/// Sends the whole text as one command and discards any result; the session stays open and
		/// only the command is disposed.
		/// </summary>
		static void Execute(System.Data.IDbConnection session, string sql)
		{
			using (var command = session.CreateCommand())
			{
				command.CommandText = sql;
				command.ExecuteNonQuery();
			}
		}

		[Fact]
		public void CountsSessionTransactionsThatChangedRows()
		{
			var connection = new MySqlDataConnection { User = "datagen", Password = "datagen" };
			using (new StartedShell())
			using (var session = connection.OpenSession("mysql"))
			{
				var service = ServiceManager.Container.Resolve<IExecutionTransactionService>();
				// IF NOT EXISTS and REPLACE leave exactly one row with id 1 whatever earlier runs
				// left behind, so the UPDATE below always changes a row.
				Execute(session, "CREATE DATABASE IF NOT EXISTS ew_test; CREATE TABLE IF NOT EXISTS ew_test.t (id INT PRIMARY KEY, a INT) ENGINE=InnoDB; REPLACE INTO ew_test.t VALUES (1, 0)");
				// The service gets the connection settings plus this session's identifier, not the
				// session itself.
				var id = service.GetSessionIdentifier(session);
				Assert.Equal(0, service.GetOpenTransactionCount(connection, id));
				// The row change inside the open transaction is what makes the count 1.
				Execute(session, "START TRANSACTION; UPDATE ew_test.t SET a = a + 1 WHERE id = 1");
				// The server refreshes INNODB_TRX at most every 0.1 s.
				System.Threading.Thread.Sleep(200);
				Assert.Equal(1, service.GetOpenTransactionCount(connection, id));
				// ROLLBACK ends the transaction, so after the same wait the count must fall back
				// to 0.
				Execute(session, "ROLLBACK");
				System.Threading.Thread.Sleep(200);
				Assert.Equal(0, service.GetOpenTransactionCount(connection, id));
			}
		}

		[Fact]
		public void UnreadableCountIsMinusOne()
		{
			// OpenSession(null) opens without a default database; this session only creates a
			// second account for both '%' and localhost, so the login works however the server
			// matches the client host.
			using (new StartedShell())
			using (var session = new MySqlDataConnection { User = "datagen", Password = "datagen" }.OpenSession(null))
			{
				Execute(session, "CREATE USER IF NOT EXISTS ew_noprocess@'%' IDENTIFIED BY 'ew'; CREATE USER IF NOT EXISTS ew_noprocess@localhost IDENTIFIED BY 'ew'");
				var withoutProcess = new MySqlDataConnection { User = "ew_noprocess", Password = "ew" };
				// The new account has no privileges granted, and the service reports -1 instead of
				// throwing when it cannot read the count.
				Assert.Equal(-1, ServiceManager.Container.Resolve<IExecutionTransactionService>().GetOpenTransactionCount(withoutProcess, session.ConnectionId));
			}
		}
	}
}
