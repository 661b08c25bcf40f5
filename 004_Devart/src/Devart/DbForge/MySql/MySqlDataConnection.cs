/*
 * Keeps saved MySQL connections and lends open sessions of them. MySqlDataConnection builds
 * connection strings from its fields, opens sessions, and through LockConnection and
 * UnlockConnection reuses sessions that were handed back, switching each to the wanted database.
 * MySqlConnectionsOptionGroup stores the list as one XML string in a persisted option, parses it
 * once on first use and writes the same cached list back on Save, so edits made to the listed
 * objects are what gets saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using Devart.DbForge.Data;
using Devart.Shell;
using MySqlConnection = Devart.Data.MySql.MySqlConnection;
using MySqlConnectionStringBuilder = MySqlConnector.MySqlConnectionStringBuilder;

namespace Devart.DbForge.MySql
{
	/// <summary>
	/// A saved MySQL connection; it lends open sessions switched to a database and keeps those handed
	/// back for the next lock.
	/// </summary>
	public class MySqlDataConnection : IDataConnectionSupport
	{
		/// <summary>
		/// Sessions handed back while still open; guarded by locking the stack itself and taken
		/// last in, first out, so the most recently returned session is reused first.
		/// </summary>
		private readonly Stack<MySqlConnection> idle = new Stack<MySqlConnection>();

		public string Name { get; set; }
		public string Host { get; set; } = "127.0.0.1";
		public int Port { get; set; } = 3306;
		public string User { get; set; }
		public string Password { get; set; }
		public string Database { get; set; }

		/// <summary>
		/// The server setting: the exe config's "MySql" connection string, or DATAGEN_MYSQL when set.
		/// </summary>
		public static string DefaultConnectionString =>
			Environment.GetEnvironmentVariable("DATAGEN_MYSQL") is string value && value.Length > 0 ? value
				: ConfigurationManager.ConnectionStrings["MySql"]?.ConnectionString ?? "Server=127.0.0.1;Port=3306";

		public static MySqlDataConnection FromConnectionString(string name, string connectionString)
		{
			var builder = new MySqlConnectionStringBuilder(connectionString);
			// Copies server, port, user, password and database out of the string; keys missing
			// from it take whatever the builder reports for them.
			return new MySqlDataConnection { Name = name, Host = builder.Server, Port = (int)builder.Port, User = builder.UserID, Password = builder.Password, Database = builder.Database };
		}

		public string GetConnectionString(string database)
		{
			// A null database becomes an empty one, so the session opens without a default
			// database.
			return new MySqlConnectionStringBuilder { Server = Host, Port = (uint)Port, UserID = User, Password = Password, Database = database ?? string.Empty }.ConnectionString;
		}

		public MySqlConnection OpenSession(string database)
		{
			var session = new MySqlConnection(GetConnectionString(database));
			try
			{
				// If Open fails the connection object is disposed before the error is rethrown, so
				// callers get either an open session or the exception.
				session.Open();
			}
			catch
			{
				session.Dispose();
				throw;
			}
			return session;
		}

		/// <summary>
		/// Opens a session and closes it again; null when it worked, else the server's error.
		/// </summary>
		public string Test()
		{
			try
			{
				using (OpenSession(Database))
					return null;
			}
			catch (Exception e)
			{
				return e.Message;
			}
		}

		public IList<string> GetDatabases()
		{
			// Borrowed through the same pool as any other caller and handed back in finally, even
			// when the query fails.
			var session = (IDbConnection)LockConnection(new LockConnectionContext(null));
			try
			{
				var list = new List<string>();
				using (var command = session.CreateCommand())
				{
					command.CommandText = "SHOW DATABASES";
					using (var reader = command.ExecuteReader())
						while (reader.Read())
							list.Add(reader.GetString(0));
				}
				return list;
			}
			finally
			{
				UnlockConnection(session);
			}
		}

		public object LockConnection(LockConnectionContext context)
		{
			MySqlConnection session = null;
			// Popped sessions that are no longer open are disposed and skipped; the loop stops at
			// the first open one or when the stack is empty.
			lock (idle)
				while (idle.Count > 0 && session == null)
				{
					session = idle.Pop();
					if (session.State != ConnectionState.Open)
					{
						session.Dispose();
						session = null;
					}
				}
			// When nothing could be reused, a new session is opened outside the lock, with no
			// database.
			session = session ?? OpenSession(null);
			// The context's database wins; with no context or a null one the connection's own
			// Database is used, and if that is empty too a reused session stays on whatever
			// database it had. GetDatabases, for example, passes null and lands on the saved
			// Database.
			var database = context?.Database ?? Database;
			if (!string.IsNullOrEmpty(database))
				session.ChangeDatabase(database);
			return session;
		}

		public void UnlockConnection(object connection)
		{
			// A session that is still open goes back on the stack for the next lock; a closed one
			// is disposed instead.
			var session = (MySqlConnection)connection;
			if (session.State == ConnectionState.Open)
				lock (idle)
					idle.Push(session);
			else
				session.Dispose();
		}

		public override string ToString() => Name;
	}

	/// <summary>
	/// The saved MySQL connections, kept with the options.
	/// </summary>
	[OptionGroup(Name = "MySqlConnections", Feature = "Provider")]
	public class MySqlConnectionsOptionGroup : OptionGroup
	{
		[Persistent, Browsable(false), DefaultValue("")]
		public string Connections { get; set; }

		/// <summary>
		/// Null when there is no option service or the group named MySqlConnections is not of this
		/// type.
		/// </summary>
		public static MySqlConnectionsOptionGroup Current => ServiceManager.Options?.GetGroup("MySqlConnections") as MySqlConnectionsOptionGroup;

		private List<MySqlDataConnection> list;

		public IList<MySqlDataConnection> GetConnections()
		{
			// Parsed only on the first call; later changes to Connections are not reread. Missing
			// attributes read as null, except Port, which must be present since it is cast to int.
			if (list == null)
				list = string.IsNullOrEmpty(Connections) ? new List<MySqlDataConnection>()
					: XElement.Parse(Connections).Elements("Connection").Select(e => new MySqlDataConnection
					{
						Name = (string)e.Attribute("Name"),
						Host = (string)e.Attribute("Host"),
						Port = (int)e.Attribute("Port"),
						User = (string)e.Attribute("User"),
						Password = (string)e.Attribute("Password"),
						Database = (string)e.Attribute("Database")
					}).ToList();
			return list;
		}

		/// <summary>
		/// Exact, case-sensitive name match; the first of several equal names wins, and null is
		/// returned when none matches.
		/// </summary>
		public MySqlDataConnection Find(string name) => GetConnections().FirstOrDefault(c => c.Name == name);

		/// <summary>
		/// Writes the list into the option and saves the options file.
		/// </summary>
		public void Save()
		{
			// Null fields are written as empty strings, and the XML is kept on one line without
			// formatting.
			Connections = new XElement("Connections", GetConnections().Select(c => new XElement("Connection",
				new XAttribute("Name", c.Name ?? string.Empty), new XAttribute("Host", c.Host ?? string.Empty), new XAttribute("Port", c.Port),
				new XAttribute("User", c.User ?? string.Empty), new XAttribute("Password", c.Password ?? string.Empty),
				new XAttribute("Database", c.Database ?? string.Empty)))).ToString(System.Xml.Linq.SaveOptions.DisableFormatting);
			ServiceManager.Options?.Save();
		}
	}
}
