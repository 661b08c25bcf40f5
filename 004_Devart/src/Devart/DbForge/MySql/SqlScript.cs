using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Text.RegularExpressions;

namespace Devart.DbForge.MySql
{
	public class SqlStatement
	{
		public string Text { get; set; }

		/// <summary>
		/// The 1-based line of the script where the statement begins.
		/// </summary>
		public int Line { get; set; }
	}

	/// <summary>
	/// Splits a MySQL script into statements at its delimiter (';' until a DELIMITER line changes it);
	/// quoted text and comments stay in the statements and never split them.
	/// </summary>
	public static class SqlScriptSplitter
	{
		public static IList<SqlStatement> Split(string script)
		{
			var statements = new List<SqlStatement>();
			var delimiter = ";";
			var current = new StringBuilder();
			var significant = false;
			int line = 1, startLine = 1, i = 0;
			void Flush()
			{
				if (significant)
					statements.Add(new SqlStatement { Text = current.ToString().Trim(), Line = startLine });
				current.Clear();
				significant = false;
			}
			void Take(int count)
			{
				if (current.Length == 0)
					startLine = line;
				for (var k = 0; k < count && i < script.Length; k++, i++)
				{
					if (script[i] == '\n')
						line++;
					current.Append(script[i]);
				}
			}
			while (i < script.Length)
			{
				var c = script[i];
				var next = i + 1 < script.Length ? script[i + 1] : '\0';
				if (current.Length == 0 && char.IsWhiteSpace(c))
				{
					if (c == '\n')
						line++;
					i++;
				}
				else if (!significant && string.Compare(script, i, "DELIMITER", 0, 9, StringComparison.OrdinalIgnoreCase) == 0
					&& i + 9 < script.Length && (script[i + 9] == ' ' || script[i + 9] == '\t'))
				{
					var end = script.IndexOf('\n', i);
					var rest = script.Substring(i + 9, (end < 0 ? script.Length : end) - i - 9).Trim();
					delimiter = rest.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)[0];
					i = end < 0 ? script.Length : end;
					current.Clear();
				}
				else if (c == '\'' || c == '"' || c == '`')
				{
					significant = true;
					var end = i + 1;
					while (end < script.Length && script[end] != c)
						end += script[end] == '\\' && c != '`' ? 2 : 1;
					Take(end + 1 - i);
				}
				else if (c == '#' || (c == '-' && next == '-' && (i + 2 >= script.Length || char.IsWhiteSpace(script[i + 2]))))
				{
					// A line comment before a statement's text (as after the last delimiter) is left out.
					var end = script.IndexOf('\n', i);
					if (current.Length == 0)
						i = end < 0 ? script.Length : end;
					else
						Take((end < 0 ? script.Length : end) - i);
				}
				else if (c == '/' && next == '*')
				{
					var end = script.IndexOf("*/", i + 2, StringComparison.Ordinal);
					Take((end < 0 ? script.Length : end + 2) - i);
				}
				else if (string.CompareOrdinal(script, i, delimiter, 0, delimiter.Length) == 0)
				{
					i += delimiter.Length;
					Flush();
				}
				else
				{
					significant |= !char.IsWhiteSpace(c);
					Take(1);
				}
			}
			Flush();
			return statements;
		}
	}

	/// <summary>
	/// What a script run did: the statements that ran, a message for each, the rows of the last
	/// result set, or the first error and its script line.
	/// </summary>
	public class SqlScriptResult
	{
		public int Executed { get; set; }
		public List<string> Messages { get; } = new List<string>();
		public DataTable Rows { get; set; }
		public string Error { get; set; }
		public int ErrorLine { get; set; }

		public string Summary => Error == null
			? Executed + " statement(s) executed"
			: "Error at line " + ErrorLine + ": " + Error + " (" + Executed + " statement(s) executed before)";
	}

	public static class SqlScriptRunner
	{
		/// <summary>
		/// Runs the statements one by one on the session and stops at the first server error.
		/// </summary>
		public static SqlScriptResult Run(IDbConnection session, string script)
		{
			var result = new SqlScriptResult();
			foreach (var statement in SqlScriptSplitter.Split(script))
			{
				try
				{
					using (var command = session.CreateCommand())
					{
						command.CommandText = statement.Text;
						using (var reader = command.ExecuteReader())
						{
							do
							{
								if (reader.FieldCount > 0)
									result.Rows = Read(reader);
							}
							while (reader.NextResult());
							reader.Close();
							result.Messages.Add("Line " + statement.Line + ": " + (reader.RecordsAffected >= 0
								? reader.RecordsAffected + " row(s) affected" : result.Rows.Rows.Count + " row(s) returned"));
						}
					}
					result.Executed++;
				}
				catch (DbException e)
				{
					var match = Regex.Match(e.Message, @"at line (\d+)");
					result.Error = e.Message;
					result.ErrorLine = statement.Line + (match.Success ? int.Parse(match.Groups[1].Value) - 1 : 0);
					break;
				}
			}
			return result;
		}

		private static DataTable Read(IDataReader reader)
		{
			var table = new DataTable();
			for (var i = 0; i < reader.FieldCount; i++)
				table.Columns.Add(table.Columns.Contains(reader.GetName(i)) ? reader.GetName(i) + "_" + i : reader.GetName(i), typeof(object));
			var values = new object[reader.FieldCount];
			while (reader.Read())
			{
				reader.GetValues(values);
				table.Rows.Add(values);
			}
			return table;
		}
	}
}
