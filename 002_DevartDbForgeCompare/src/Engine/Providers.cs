/*
 * Supplies schema objects and their DDL from a live database schema, from a folder of .sql scripts
 * or from a database project's folder, and can write a schema out to such a folder. The database
 * provider borrows a locked connection for each piece of work through WithSession. It lists
 * objects from information_schema and then reads each object's DDL with SHOW CREATE. The folder
 * provider splits every .sql file into statements and keeps those that its regex recognizes as
 * CREATE statements. ScriptsFolderCreator writes one file per object in a form the folder provider
 * can read back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Devart.DbForge.Common.MySql;
using Devart.DbForge.Controls;
using Devart.DbForge.Data;
using Devart.DbForge.MySql;

namespace Devart.DbForge.Compare
{
	/// <summary>
	/// A schema of a live server reached through a connection.
	/// </summary>
	public class DatabaseMetadataProvider : IMetadataProvider
	{
		/// <summary>
		/// Each query yields the type keyword that SHOW CREATE expects, then the name. Every
		/// non-view table type becomes TABLE, and ROUTINE_TYPE gives PROCEDURE or FUNCTION.
		/// </summary>
		private static readonly string[] ObjectQueries =
		{
			"SELECT CASE TABLE_TYPE WHEN 'VIEW' THEN 'VIEW' ELSE 'TABLE' END, TABLE_NAME FROM information_schema.TABLES WHERE TABLE_SCHEMA = @schema",
			"SELECT ROUTINE_TYPE, ROUTINE_NAME FROM information_schema.ROUTINES WHERE ROUTINE_SCHEMA = @schema",
			"SELECT 'TRIGGER', TRIGGER_NAME FROM information_schema.TRIGGERS WHERE TRIGGER_SCHEMA = @schema",
			"SELECT 'EVENT', EVENT_NAME FROM information_schema.EVENTS WHERE EVENT_SCHEMA = @schema"
		};

		/// <summary>
		/// Set by Validate and null until then.
		/// </summary>
		private ServerInformation serverInformation;

		public DatabaseMetadataProvider(string name, IDataConnectionSupport connection)
		{
			Name = name;
			Connection = connection;
		}

		public string Name { get; }
		public IDataConnectionSupport Connection { get; }
		public string SchemaName { get; set; }
		public IServerInformation ServerInformation => serverInformation;
		public StorageTypes Type => StorageTypes.Database;
		public string DisplayName => SchemaName;

		/// <summary>
		/// The connection is unlocked even when work throws; the session must not be used after
		/// work returns.
		/// </summary>
		public T WithSession<T>(Func<IDbConnection, T> work)
		{
			var session = (IDbConnection)Connection.LockConnection(new LockConnectionContext(SchemaName));
			try
			{
				return work(session);
			}
			finally
			{
				Connection.UnlockConnection(session);
			}
		}

		public bool Validate()
		{
			// Returns false without contacting the server when there is no connection or schema
			// name; a server error while reading throws instead of returning false.
			if (Connection == null || string.IsNullOrEmpty(SchemaName))
				return false;
			serverInformation = WithSession(session =>
			{
				var info = new ServerInformation();
				using (var command = session.CreateCommand())
				{
					command.CommandText = "SELECT VERSION(), @@version_comment, @@sql_mode, @@lower_case_table_names, (SELECT COUNT(*) FROM information_schema.ENGINES WHERE ENGINE = 'CONNECT')";
					using (var reader = command.ExecuteReader())
					{
						// Read's result is not checked because a SELECT without FROM returns
						// exactly one row.
						reader.Read();
						info.ServerVersion = reader.GetValue(0).ToString();
						info.SetProperty("VersionComment", reader.GetValue(1).ToString());
						info.SetProperty("SqlMode", reader.GetValue(2).ToString());
						info.SetProperty("LowerCaseTableNames", Convert.ToInt32(reader.GetValue(3)));
						info.SetProperty("SupportsConnectEngine", Convert.ToInt32(reader.GetValue(4)) > 0);
					}
				}
				info.SetProperty("ServerType", MySqlCommonUtils.GetServerType(info.ServerVersion));
				return info;
			});
			return true;
		}

		public IList<SchemaObjectDefinition> DescribeObjects(Func<bool> canceled)
		{
			return WithSession(session =>
			{
				var objects = new List<SchemaObjectDefinition>();
				// All names are listed first, then the DDL of each object is read on the same
				// session. Canceling stops the DDL reads but still returns the full list, with Ddl
				// left unset on the remaining objects.
				foreach (var query in ObjectQueries)
					using (var command = session.CreateCommand())
					{
						command.CommandText = query;
						var parameter = command.CreateParameter();
						parameter.ParameterName = "@schema";
						parameter.Value = SchemaName;
						command.Parameters.Add(parameter);
						using (var reader = command.ExecuteReader())
							while (reader.Read())
								objects.Add(new SchemaObjectDefinition { Type = reader.GetString(0), Name = reader.GetString(1) });
					}
				foreach (var o in objects)
				{
					if (canceled())
						break;
					o.Ddl = ReadDdl(session, o);
				}
				return objects;
			});
		}

		private string ReadDdl(IDbConnection session, SchemaObjectDefinition o)
		{
			using (var command = session.CreateCommand())
			{
				// For example, procedure p in schema s runs SHOW CREATE PROCEDURE `s`.`p`.
				command.CommandText = "SHOW CREATE " + o.Type + " " + Quote(SchemaName) + "." + Quote(o.Name);
				using (var reader = command.ExecuteReader())
				{
					if (!reader.Read())
						return null;
					// The DDL column is found by name because its position varies by object type;
					// in SHOW CREATE TRIGGER output it is called SQL Original Statement.
					for (var i = 0; i < reader.FieldCount; i++)
						if (reader.GetName(i).StartsWith("Create ", StringComparison.OrdinalIgnoreCase) || reader.GetName(i) == "SQL Original Statement")
							return reader.IsDBNull(i) ? null : reader.GetValue(i).ToString();
					return null;
				}
			}
		}

		/// <summary>
		/// Doubles any backtick inside the name, so a`b becomes `a``b`.
		/// </summary>
		public static string Quote(string identifier) => "`" + identifier.Replace("`", "``") + "`";
	}

	public interface IScriptFolderMetadataProvider : IMetadataProvider
	{
		string FolderPath { get; set; }
	}

	/// <summary>
	/// A folder of .sql files read as a schema: each CREATE statement is an object.
	/// </summary>
	public class ScriptFolderMetadataProvider : IScriptFolderMetadataProvider
	{
		/// <summary>
		/// The object keyword is captured in group 1, a backticked name in group 2 and a plain-word
		/// name in group 3; any OR REPLACE, ALGORITHM, DEFINER, SQL SECURITY, TEMPORARY, IF NOT
		/// EXISTS or schema prefix is skipped.
		/// </summary>
		private static readonly Regex CreateStatement = new Regex(@"^\s*CREATE\s+(?:OR\s+REPLACE\s+)?(?:(?:ALGORITHM\s*=\s*\w+|DEFINER\s*=\s*\S+|SQL\s+SECURITY\s+\w+|TEMPORARY)\s+)*(TABLE|VIEW|PROCEDURE|FUNCTION|TRIGGER|EVENT)\s+(?:IF\s+NOT\s+EXISTS\s+)?(?:`[^`]+`\.|\w+\.)?(?:`([^`]+)`|(\w+))", RegexOptions.IgnoreCase);

		protected readonly ServerInformation serverInformation = new ServerInformation();

		public string SchemaName { get; set; }
		public IServerInformation ServerInformation => serverInformation;
		public virtual StorageTypes Type => StorageTypes.ScriptsFolder;
		public virtual string FolderPath { get; set; }
		/// <summary>
		/// Shows the last folder name, with a trailing separator trimmed first; an empty string
		/// when FolderPath is null.
		/// </summary>
		public string DisplayName => Path.GetFileName((FolderPath ?? "").TrimEnd(Path.DirectorySeparatorChar));

		/// <summary>
		/// Directory.Exists returns false for a null path.
		/// </summary>
		public virtual bool Validate() => Directory.Exists(FolderPath);

		public IList<SchemaObjectDefinition> DescribeObjects(Func<bool> canceled)
		{
			var objects = new List<SchemaObjectDefinition>();
			// Files are searched recursively and read in ordinal path order, so the object order
			// does not depend on the order the file system lists them.
			foreach (var file in Directory.GetFiles(FolderPath, "*.sql", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
			{
				if (canceled())
					break;
				foreach (var statement in SqlScriptSplitter.Split(File.ReadAllText(file, Encoding.UTF8)))
				{
					// Statements that are not a recognized CREATE are ignored; the type is
					// upper-cased so that it matches the keywords the database provider yields.
					var match = CreateStatement.Match(statement.Text);
					if (match.Success)
						objects.Add(new SchemaObjectDefinition
						{
							Type = match.Groups[1].Value.ToUpperInvariant(),
							Name = match.Groups[2].Success ? match.Groups[2].Value : match.Groups[3].Value,
							Ddl = statement.Text
						});
				}
			}
			return objects;
		}
	}

	/// <summary>
	/// A database project: its folder of scripts.
	/// </summary>
	public class ProjectMetadataProvider : ScriptFolderMetadataProvider
	{
		public ProjectMetadataProvider(IDbProject project)
		{
			Project = project;
			// The path is copied once, so later changes to the project's path are not followed.
			FolderPath = project.FolderPath;
		}

		public IDbProject Project { get; }

		public override StorageTypes Type => StorageTypes.Project;
	}
}

namespace Devart.DbForge.Compare
{
	/// <summary>
	/// Writes each object of a schema to its own .sql file, which a scripts-folder side reads back.
	/// </summary>
	public static class ScriptsFolderCreator
	{
		/// <summary>
		/// Returns the number of objects written; the cancel callback never fires, so DDL is read
		/// for every object.
		/// </summary>
		public static int Create(IMetadataProvider provider, string folder)
		{
			Directory.CreateDirectory(folder);
			var objects = provider.DescribeObjects(() => false);
			foreach (var o in objects)
			{
				// The file name is type.name with any character that is invalid in file names
				// replaced by _, so a/b becomes a_b; objects that map to the same name overwrite
				// each other.
				var name = string.Concat((o.Type + "." + o.Name).Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c));
				// Tables and views end with a semicolon; other objects are wrapped in DELIMITER $$
				// … DELIMITER ;, the usual script form for bodies that contain semicolons.
				var text = o.Type == "TABLE" || o.Type == "VIEW" ? o.Ddl + ";" : "DELIMITER $$" + Environment.NewLine + o.Ddl + "$$" + Environment.NewLine + "DELIMITER ;";
				// Written as UTF-8 without a byte order mark, the same encoding
				// ScriptFolderMetadataProvider reads with.
				File.WriteAllText(Path.Combine(folder, name + ".sql"), text + Environment.NewLine, new UTF8Encoding(false));
			}
			return objects.Count;
		}
	}
}
