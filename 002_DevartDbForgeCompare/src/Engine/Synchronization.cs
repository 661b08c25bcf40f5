using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Devart.DbForge.MySql;
using Devart.Shell;
using Devart.Shell.Common.Utils;

namespace Devart.DbForge.Compare
{
	public interface IDataSynchronization
	{
		IOptionGroup Options { get; }
	}

	public interface IStorageSynchronization
	{
		string DocumentBaseName { get; set; }
	}

	/// <summary>
	/// Makes the target equal to the source: the script is opened in an editor, saved to a file or
	/// executed on the target, as the SynchronizeType option says.
	/// </summary>
	public abstract class DatabaseSynchronization : IStorageSynchronization
	{
		public IOptionGroup Options { get; set; }
		public IMetadataProvider SourceProvider { get; set; }
		public IMetadataProvider TargetProvider { get; set; }
		public string DocumentBaseName { get; set; }

		public virtual void OnComparisonChanged(DatabaseComparison oldComparison, SchemaComparison newComparison)
		{
			SourceProvider = newComparison.SourceProvider;
			TargetProvider = newComparison.TargetProvider;
		}

		public abstract string GenerateScript();

		/// <summary>
		/// Runs the script on the target and stops at the first error.
		/// </summary>
		protected virtual string Execute(string script)
		{
			var result = ((DatabaseMetadataProvider)TargetProvider).WithSession(session => SqlScriptRunner.Run(session, script));
			if (result.Error != null)
				throw new InvalidOperationException(result.Summary);
			return result.Summary;
		}

		/// <summary>
		/// Does what SynchronizeType says; returns the file written or the run's summary.
		/// </summary>
		public string Synchronize()
		{
			var script = GenerateScript();
			var type = Options.GetValue<SynchronizeType>("SynchronizeType");
			if (type == SynchronizeType.Execute)
				return Execute(script);
			if (type == SynchronizeType.OpenInEditor)
				return OpenInEditor(script);
			var fileName = Options.GetValue<string>("SynchronizationFileName");
			if (type != SynchronizeType.SaveToFile || string.IsNullOrEmpty(fileName))
				fileName = Path.Combine(RegUtils.GetApplicationDocumentsDirectory(true), (DocumentBaseName ?? "synchronization") + ".sql");
			File.WriteAllText(fileName, script, Encoding.UTF8);
			return fileName;
		}

		/// <summary>
		/// Shows the script in a new SQL document bound to the target's connection and schema.
		/// </summary>
		private string OpenInEditor(string script)
		{
			var document = (SqlDocument)ServiceManager.Documents.CreateDocument(Devart.Shell.Common.DocumentUtils.GenerateNextMoniker(DocumentBaseName ?? "synchronization", ".sql"), null);
			document.Text = script;
			if ((TargetProvider as DatabaseMetadataProvider)?.Connection is MySqlDataConnection connection)
				document.Bind(connection, TargetProvider.SchemaName);
			ServiceManager.Windows?.CreateDocumentWindow(document);
			return document.FileName;
		}
	}

	/// <summary>
	/// The script that makes the target schema equal to the source: CREATE what only the source has,
	/// DROP what only the target has, ALTER the tables that differ and recreate the other objects.
	/// </summary>
	public class SchemaSynchronization : DatabaseSynchronization
	{
		private static readonly Regex TableOptions = new Regex(@"\b(ENGINE|DEFAULT CHARSET|CHARSET|COLLATE)=(\w+)", RegexOptions.IgnoreCase);

		public SchemaComparison Comparison { get; set; }

		public override void OnComparisonChanged(DatabaseComparison oldComparison, SchemaComparison newComparison)
		{
			base.OnComparisonChanged(oldComparison, newComparison);
			Comparison = newComparison;
		}

		private bool Option(string name) => Options.IsOptionSupported(name) && Options.GetValue<bool>(name);

		public override string GenerateScript()
		{
			var source = SourceProvider.SchemaName;
			var target = TargetProvider.SchemaName;
			var text = new StringBuilder();
			text.AppendLine("USE " + DatabaseMetadataProvider.Quote(target) + ";");
			var fkChecks = Option("DisableForeignKeyChecks");
			if (fkChecks)
				text.AppendLine("SET FOREIGN_KEY_CHECKS = 0;");
			foreach (var o in Comparison.Result.ComparisonObjects.OfType<SchemaComparisonObject>().OrderBy(o => o.ObjectType == "TABLE" ? 0 : 1))
			{
				switch (o.Status)
				{
					case ComparisonStatus.OnlyInSource:
						AppendCreate(text, o.Source, source, target);
						break;
					case ComparisonStatus.OnlyInTarget:
						if (Option("DropObjectsOnlyInTarget"))
							text.AppendLine(Drop(o.Target));
						break;
					case ComparisonStatus.Different:
						if (o.ObjectType == "TABLE")
						{
							var alter = AlterTable(o.Target.Name, o.Source.Ddl, o.Target.Ddl);
							if (alter != null)
								text.AppendLine(alter);
						}
						else
						{
							text.AppendLine(Drop(o.Target));
							AppendCreate(text, o.Source, source, target);
						}
						break;
				}
			}
			if (fkChecks)
				text.AppendLine("SET FOREIGN_KEY_CHECKS = 1;");
			return text.ToString();
		}

		private static string Drop(SchemaObjectDefinition o) => "DROP " + o.Type + " IF EXISTS " + DatabaseMetadataProvider.Quote(o.Name) + ";";

		private static void AppendCreate(StringBuilder text, SchemaObjectDefinition o, string source, string target)
		{
			var ddl = o.Ddl.Replace("`" + source + "`.", "`" + target + "`.");
			if (o.Type == "TABLE" || o.Type == "VIEW")
				text.AppendLine(ddl + ";");
			else
				text.AppendLine("DELIMITER $$").AppendLine(ddl + "$$").AppendLine("DELIMITER ;");
		}

		/// <summary>
		/// The ALTER TABLE that turns the target's SHOW CREATE TABLE into the source's: columns are
		/// added (AFTER their predecessor), modified or dropped; keys and foreign keys that differ are
		/// dropped and added again; engine and charset follow the source. Null when nothing differs.
		/// </summary>
		public static string AlterTable(string table, string sourceDdl, string targetDdl)
		{
			var source = ParseTable(sourceDdl);
			var target = ParseTable(targetDdl);
			var drops = new List<string>();
			var adds = new List<string>();
			foreach (var key in target.Keys.Where(k => !source.Keys.TryGetValue(k.Key, out var line) || line != k.Value).OrderBy(k => k.Key.StartsWith("CONSTRAINT") ? 0 : 1))
				drops.Add(DropKey(key.Key));
			var columns = new List<string>();
			string previous = null;
			foreach (var column in source.Columns)
			{
				if (!target.Columns.TryGetValue(column.Key, out var line))
					columns.Add("ADD COLUMN " + column.Value + (previous == null ? " FIRST" : " AFTER " + previous));
				else if (line != column.Value)
					columns.Add("MODIFY COLUMN " + column.Value);
				previous = column.Key;
			}
			foreach (var column in target.Columns.Keys.Where(c => !source.Columns.ContainsKey(c)))
				columns.Add("DROP COLUMN " + column);
			foreach (var key in source.Keys.Where(k => !target.Keys.TryGetValue(k.Key, out var line) || line != k.Value).OrderBy(k => k.Key.StartsWith("CONSTRAINT") ? 1 : 0))
				adds.Add("ADD " + key.Value);
			var clauses = drops.Concat(columns).Concat(adds).ToList();
			foreach (Match option in TableOptions.Matches(source.Options))
				if (!Regex.IsMatch(target.Options, @"\b" + option.Value + @"\b", RegexOptions.IgnoreCase))
					clauses.Add(option.Value);
			return clauses.Count == 0 ? null : "ALTER TABLE " + DatabaseMetadataProvider.Quote(table) + Environment.NewLine + "  " + string.Join("," + Environment.NewLine + "  ", clauses) + ";";
		}

		private static string DropKey(string key)
		{
			if (key == "PRIMARY KEY")
				return "DROP PRIMARY KEY";
			if (key.StartsWith("CONSTRAINT"))
				return (key.EndsWith(" CHECK") ? "DROP CONSTRAINT " : "DROP FOREIGN KEY ") + key.Split(' ')[1];
			return "DROP INDEX " + key.Substring(key.IndexOf('`'));
		}

		private class TableBody
		{
			public readonly Dictionary<string, string> Columns = new Dictionary<string, string>();
			public readonly Dictionary<string, string> Keys = new Dictionary<string, string>();
			public string Options = "";
		}

		/// <summary>
		/// Splits SHOW CREATE TABLE into column lines (by quoted name, in order), key lines (by
		/// "PRIMARY KEY", "KEY `name`" or "CONSTRAINT `name` FOREIGN KEY") and the table options.
		/// </summary>
		private static TableBody ParseTable(string ddl)
		{
			var body = new TableBody();
			var lines = ddl.Split('\n').Select(l => l.Trim().TrimEnd(',')).ToList();
			foreach (var line in lines.Skip(1))
			{
				if (line.StartsWith(")"))
				{
					body.Options = Regex.Replace(line, @"\s+AUTO_INCREMENT=\d+", "");
					break;
				}
				if (line.StartsWith("`"))
					body.Columns[line.Substring(0, line.IndexOf('`', 1) + 1)] = line;
				else
				{
					var key = Regex.Match(line, @"^(PRIMARY KEY|(UNIQUE |FULLTEXT |SPATIAL )?KEY `[^`]+`|CONSTRAINT `[^`]+` (FOREIGN KEY|CHECK))");
					if (key.Success)
						body.Keys[Regex.Replace(key.Value, "^(UNIQUE|FULLTEXT|SPATIAL) ", "").Replace(" FOREIGN KEY", "")] = line;
				}
			}
			return body;
		}
	}
}

namespace Devart.DbForge.Compare.Data.Synchronization
{
	/// <summary>
	/// The synchronization of a data comparison's result.
	/// </summary>
	public class DataSynchronization : DatabaseSynchronization, IDataSynchronization
	{
		public object ComparisonResult { get; private set; }

		public void Initialize(object comparisonResult, IOptionGroup options, IMetadataProvider source, IMetadataProvider target)
		{
			ComparisonResult = comparisonResult;
			Options = options;
			SourceProvider = source;
			TargetProvider = target;
		}

		public override string GenerateScript() => ((DataComparison.DataComparisonResult)ComparisonResult).GenerateScript(SourceProvider.SchemaName, TargetProvider.SchemaName);

		/// <summary>
		/// Runs the row changes with their values as parameters, in one transaction.
		/// </summary>
		protected override string Execute(string script)
		{
			return ((DatabaseMetadataProvider)TargetProvider).WithSession(session => ((DataComparison.DataComparisonResult)ComparisonResult).Execute(session)) + " row(s) synchronized";
		}
	}
}
