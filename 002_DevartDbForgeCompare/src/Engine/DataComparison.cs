/*
 * Compares the rows of the tables two schemas share and turns the differences into changes for the
 * target. Compare reads each side's base-table columns and keeps the columns both sides have. It
 * takes a key from the source's primary key or first unique index, loads every row of each side
 * into a dictionary keyed by the literal text of its key cells, and pairs the rows as Equal,
 * Different, OnlyInSource or OnlyInTarget. DataComparisonResult then writes those pairs as a
 * script of literals or applies them with parameterized commands in one transaction; both paths
 * delete, then update, then insert, with foreign key checks switched off around the work. Literal
 * and CellEquals serve reading, pairing and writing alike, so changing either one also changes how
 * rows are matched.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Devart.DbForge.Compare.DataComparison
{
	/// <summary>
	/// One matched row, with its cells in the order of the owning table's Columns; CompareRows
	/// leaves Source unset for OnlyInTarget rows and Target unset for OnlyInSource rows.
	/// </summary>
	public class DataRowPair : IComparisonObject
	{
		public ComparisonStatus Status { get; set; }
		public object[] Source { get; set; }
		public object[] Target { get; set; }
	}

	/// <summary>
	/// One table pair: its common columns, the key they are matched by and the row pairs.
	/// </summary>
	public class DataComparisonObject : IComparisonObject
	{
		public string TableName { get; set; }
		public IList<string> Columns { get; set; } = new List<string>();
		public IList<string> KeyColumns { get; set; } = new List<string>();
		/// <summary>
		/// Compare fills Rows only for comparable tables, so a keyless table keeps no rows and both
		/// GenerateScript and Execute skip it.
		/// </summary>
		public bool Comparable => KeyColumns.Count > 0;
		public IList<DataRowPair> Rows { get; } = new List<DataRowPair>();
		/// <summary>
		/// Counts by scanning every row on each call.
		/// </summary>
		public int Count(ComparisonStatus status) => Rows.Count(r => r.Status == status);
		/// <summary>
		/// A table with no rows, such as one without a key, reports Equal, because All is true on
		/// an empty list.
		/// </summary>
		public ComparisonStatus Status => Rows.All(r => r.Status == ComparisonStatus.Equal) ? ComparisonStatus.Equal : ComparisonStatus.Different;
	}

	public class DataComparisonResult
	{
		public IList<DataComparisonObject> Tables { get; } = new List<DataComparisonObject>();

		/// <summary>
		/// DELETE the target-only rows, INSERT the source-only rows and UPDATE the changed columns
		/// of the differing rows, with the values written as literals.
		/// </summary>
		public string GenerateScript(string sourceSchema, string targetSchema)
		{
			var text = new StringBuilder();
			// The script first switches to the target schema, which is why the table names below
			// need no schema prefix.
			text.AppendLine("USE " + DatabaseMetadataProvider.Quote(targetSchema) + ";");
			// Checks stay off for the whole script so that the deletes, updates and inserts can
			// run table by table without tripping foreign keys between tables.
			text.AppendLine("SET FOREIGN_KEY_CHECKS = 0;");
			foreach (var table in Tables.Where(t => t.Comparable))
			{
				var name = DatabaseMetadataProvider.Quote(table.TableName);
				// These are positions within Columns; Compare keeps only the key columns that are
				// in Columns, so IndexOf finds each one.
				var keys = table.KeyColumns.Select(k => table.Columns.IndexOf(k)).ToList();
				// A row is found by its key cells, and a DBNull cell becomes IS NULL because =
				// NULL matches nothing; for example, keys id and code with values 5 and DBNull
				// give `id` = 5 AND `code` IS NULL.
				string Where(object[] row) => string.Join(" AND ", keys.Select(i => DatabaseMetadataProvider.Quote(table.Columns[i]) + (row[i] is DBNull ? " IS NULL" : " = " + Literal(row[i]))));
				// Deletes match on the target row's key values.
				foreach (var row in table.Rows.Where(r => r.Status == ComparisonStatus.OnlyInTarget))
					text.AppendLine("DELETE FROM " + name + " WHERE " + Where(row.Target) + ";");
				// Only the cells that CellEquals rejects are set, to the source values. A
				// Different row always has at least one such cell, because CompareRows marks a row
				// Different only when a cell fails this test, or fails the looser ignore-case
				// test, so the SET list is never empty.
				foreach (var row in table.Rows.Where(r => r.Status == ComparisonStatus.Different))
					text.AppendLine("UPDATE " + name + " SET " + string.Join(", ", Enumerable.Range(0, table.Columns.Count).Where(i => !CellEquals(row.Source[i], row.Target[i]))
						.Select(i => DatabaseMetadataProvider.Quote(table.Columns[i]) + " = " + Literal(row.Source[i]))) + " WHERE " + Where(row.Target) + ";");
				// Inserts name every common column; target columns outside Columns are left to
				// their defaults.
				foreach (var row in table.Rows.Where(r => r.Status == ComparisonStatus.OnlyInSource))
					text.AppendLine("INSERT INTO " + name + " (" + string.Join(", ", table.Columns.Select(DatabaseMetadataProvider.Quote)) + ") VALUES (" + string.Join(", ", row.Source.Select(Literal)) + ");");
			}
			text.AppendLine("SET FOREIGN_KEY_CHECKS = 1;");
			return text.ToString();
		}

		/// <summary>
		/// The same changes as GenerateScript, each statement with its values as parameters.
		/// </summary>
		public int Execute(IDbConnection session)
		{
			// Adds up the affected-row counts of every statement that Run executes.
			var count = 0;
			// Run reads this variable as it builds each command, so statements issued inside the
			// using block join the transaction, while the SET statements before and after it do
			// not.
			IDbTransaction transaction = null;
			void Run(string sql, IEnumerable<object> values)
			{
				using (var command = session.CreateCommand())
				{
					command.Transaction = transaction;
					var i = 0;
					// Each ? becomes @p0, @p1 and so on in turn, and the parameters below are
					// numbered the same way, so values must come in placeholder order; for
					// example, SET `a` = ? WHERE `id` <=> ? becomes SET `a` = @p0 WHERE `id` <=>
					// @p1.
					command.CommandText = System.Text.RegularExpressions.Regex.Replace(sql, @"\?", m => "@p" + i++);
					i = 0;
					foreach (var value in values)
					{
						var parameter = command.CreateParameter();
						parameter.ParameterName = "@p" + i++;
						// A null value is sent as DBNull.
						parameter.Value = value ?? DBNull.Value;
						command.Parameters.Add(parameter);
					}
					count += command.ExecuteNonQuery();
				}
			}
			// Foreign key checks are switched off on the same session before the transaction
			// starts and switched on again after it ends.
			Run("SET FOREIGN_KEY_CHECKS = 0", new object[0]);
			using (transaction = session.BeginTransaction())
			{
				foreach (var table in Tables.Where(t => t.Comparable))
				{
					var name = DatabaseMetadataProvider.Quote(table.TableName);
					var keys = table.KeyColumns.Select(k => table.Columns.IndexOf(k)).ToList();
					// The null-safe <=> operator lets one parameterized WHERE also match key cells
					// that are NULL, which GenerateScript handles with IS NULL instead.
					var where = string.Join(" AND ", keys.Select(i => DatabaseMetadataProvider.Quote(table.Columns[i]) + " <=> ?"));
					foreach (var row in table.Rows.Where(r => r.Status == ComparisonStatus.OnlyInTarget))
						Run("DELETE FROM " + name + " WHERE " + where, keys.Select(i => row.Target[i]));
					foreach (var row in table.Rows.Where(r => r.Status == ComparisonStatus.Different))
					{
						var changed = Enumerable.Range(0, table.Columns.Count).Where(i => !CellEquals(row.Source[i], row.Target[i])).ToList();
						// The values are the changed source cells in SET order followed by the
						// target key cells, matching the order of the ? marks.
						Run("UPDATE " + name + " SET " + string.Join(", ", changed.Select(i => DatabaseMetadataProvider.Quote(table.Columns[i]) + " = ?")) + " WHERE " + where,
							changed.Select(i => row.Source[i]).Concat(keys.Select(i => row.Target[i])));
					}
					foreach (var row in table.Rows.Where(r => r.Status == ComparisonStatus.OnlyInSource))
						Run("INSERT INTO " + name + " (" + string.Join(", ", table.Columns.Select(DatabaseMetadataProvider.Quote)) + ") VALUES (" + string.Join(", ", table.Columns.Select(c => "?")) + ")", row.Source);
				}
				// Commit is reached only when every statement has succeeded.
				transaction.Commit();
			}
			// Cleared so that the closing SET runs outside the finished transaction.
			transaction = null;
			Run("SET FOREIGN_KEY_CHECKS = 1", new object[0]);
			return count;
		}

		/// <summary>
		/// Builds SQL literal text for a value. ReadRows also uses it to build row keys, so two
		/// values with the same literal count as the same key.
		/// </summary>
		public static string Literal(object value)
		{
			switch (value)
			{
				case null:
				case DBNull _:
					return "NULL";
				case byte[] bytes:
					// A non-empty array becomes a hex literal, for example bytes 0A and FF give
					// 0x0AFF; an empty array becomes an empty string.
					return bytes.Length == 0 ? "''" : "0x" + BitConverter.ToString(bytes).Replace("-", "");
				case DateTime date:
					// Uses six fractional digits and the invariant culture, so the text does not
					// depend on the machine's locale.
					return "'" + date.ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture) + "'";
				case bool flag:
					return flag ? "1" : "0";
				case string s:
					// Backslashes are doubled before quotes are, so it's a\b becomes 'it''s a\\b'.
					return "'" + s.Replace("\\", "\\\\").Replace("'", "''") + "'";
				// Numbers use the invariant culture, so 1.5 stays 1.5 on any locale. TimeSpan is
				// IFormattable too but is excluded here, so it falls to the quoted default.
				case IFormattable number when !(value is TimeSpan):
					return number.ToString(null, CultureInfo.InvariantCulture);
				default:
					return "'" + value.ToString().Replace("\\", "\\\\").Replace("'", "''") + "'";
			}
		}

		/// <summary>
		/// Cells are equal by type: NULL only to NULL, bytes by content, numbers by value.
		/// </summary>
		public static bool CellEquals(object a, object b)
		{
			// Null and DBNull count as the same value and equal only each other.
			if (a is DBNull || a == null || b is DBNull || b == null)
				return (a is DBNull || a == null) && (b is DBNull || b == null);
			if (a is byte[] x && b is byte[] y)
				return x.SequenceEqual(y);
			// Numbers of different types compare by decimal value, so int 1, long 1 and decimal
			// 1.0 are equal. Convert.ToDecimal throws OverflowException for NaN, infinity, or a
			// float or double beyond decimal's range.
			if (a is IConvertible && b is IConvertible && IsNumber(a) && IsNumber(b))
				return Convert.ToDecimal(a, CultureInfo.InvariantCulture) == Convert.ToDecimal(b, CultureInfo.InvariantCulture);
			// Any other pair uses the first value's Equals, so strings compare ordinally and
			// case-sensitively.
			return a.Equals(b);
		}

		/// <summary>
		/// bool and char are not counted as numbers even though they are IConvertible.
		/// </summary>
		private static bool IsNumber(object o) => o is byte || o is sbyte || o is short || o is ushort || o is int || o is uint || o is long || o is ulong || o is decimal || o is float || o is double;
	}

	/// <summary>
	/// Compares the rows of the tables both schemas have, matched by the primary key or else the
	/// first unique index.
	/// </summary>
	public class DataComparison : DatabaseComparison
	{
		/// <summary>
		/// Starts empty and is replaced only when a Compare run finishes without being canceled.
		/// </summary>
		public DataComparisonResult DataResult { get; private set; } = new DataComparisonResult();

		/// <summary>
		/// The tables to compare; null compares all that both sides have.
		/// </summary>
		public IList<string> TableFilter { get; set; }

		/// <summary>
		/// Returns the base tables present in both schemas, matched by name case-insensitively and
		/// sorted. It ignores TableFilter and reads every column of each side only to get the table
		/// names.
		/// </summary>
		public IList<string> ReadCommonTables()
		{
			var source = (DatabaseMetadataProvider)SourceProvider;
			var target = (DatabaseMetadataProvider)TargetProvider;
			var targetTables = target.WithSession(s => ReadColumns(s, target.SchemaName));
			return source.WithSession(s => ReadColumns(s, source.SchemaName)).Keys.Where(targetTables.ContainsKey).OrderBy(t => t).ToList();
		}

		public void Compare()
		{
			// The describer is set before any work begins so that a caller can set Canceled; a
			// canceled run returns early and leaves DataResult, Result and IsDone as they were.
			var describer = new ComparisonDescriber();
			Describer = describer;
			var source = (DatabaseMetadataProvider)SourceProvider;
			var target = (DatabaseMetadataProvider)TargetProvider;
			var result = new DataComparisonResult();
			var sourceTables = source.WithSession(s => ReadColumns(s, source.SchemaName));
			var targetTables = target.WithSession(s => ReadColumns(s, target.SchemaName));
			// Source table names are kept only when the target has them, matched
			// case-insensitively, and when the filter, if there is one, contains them.
			foreach (var table in sourceTables.Keys.Where(t => targetTables.ContainsKey(t) && (TableFilter == null || TableFilter.Contains(t))).OrderBy(t => t))
			{
				if (describer.Canceled)
					return;
				// The columns are the source's columns, in source order, that the target also has;
				// this lookup in the target's column list is case-sensitive.
				var o = new DataComparisonObject { TableName = table, Columns = sourceTables[table].Where(targetTables[table].Contains).ToList() };
				// The key is read from the source only; any key column the target lacks is dropped
				// from the key rather than making the table incomparable.
				o.KeyColumns = source.WithSession(s => ReadKey(s, source.SchemaName, table)).Where(o.Columns.Contains).ToList();
				// IgnoreCase counts only when the options support it. Both sides are read fully
				// into memory before they are paired.
				if (o.Comparable)
					CompareRows(o, Options != null && Options.IsOptionSupported("IgnoreCase") && Options.GetValue<bool>("IgnoreCase"), source.WithSession(s => ReadRows(s, o)), target.WithSession(s => ReadRows(s, o)));
				// Keyless tables are still listed, with no rows.
				result.Tables.Add(o);
			}
			DataResult = result;
			// The generic result holds the same table objects as DataResult.
			Result = new ComparisonResult();
			Result.ComparisonObjects.AddRange(result.Tables);
			describer.IsDone = true;
		}

		/// <summary>
		/// Rows pair up when their key strings match; cells are then compared by position, strings
		/// case-insensitively when ignoreCase is set and everything else through CellEquals. Source
		/// rows come first in dictionary order, followed by the target-only rows.
		/// </summary>
		private static void CompareRows(DataComparisonObject o, bool ignoreCase, Dictionary<string, object[]> source, Dictionary<string, object[]> target)
		{
			foreach (var pair in source)
			{
				if (!target.TryGetValue(pair.Key, out var other))
					o.Rows.Add(new DataRowPair { Status = ComparisonStatus.OnlyInSource, Source = pair.Value });
				else
					o.Rows.Add(new DataRowPair { Status = pair.Value.Zip(other, (a, b) => ignoreCase && a is string x && b is string y ? string.Equals(x, y, StringComparison.OrdinalIgnoreCase) : DataComparisonResult.CellEquals(a, b)).All(e => e) ? ComparisonStatus.Equal : ComparisonStatus.Different, Source = pair.Value, Target = other });
			}
			foreach (var pair in target.Where(p => !source.ContainsKey(p.Key)))
				o.Rows.Add(new DataRowPair { Status = ComparisonStatus.OnlyInTarget, Target = pair.Value });
		}

		private static IDbCommand Command(IDbConnection session, string sql, string schema, string table = null)
		{
			var command = session.CreateCommand();
			command.CommandText = sql;
			foreach (var value in new[] { ("@schema", schema), ("@table", table) })
			{
				var parameter = command.CreateParameter();
				parameter.ParameterName = value.Item1;
				parameter.Value = (object)value.Item2 ?? DBNull.Value;
				command.Parameters.Add(parameter);
			}
			return command;
		}

		private static Dictionary<string, List<string>> ReadColumns(IDbConnection session, string schema)
		{
			// Table names match case-insensitively, and columns stay in ORDINAL_POSITION order;
			// the TABLE_TYPE filter leaves out views.
			var tables = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
			using (var command = Command(session, "SELECT c.TABLE_NAME, c.COLUMN_NAME FROM information_schema.COLUMNS c JOIN information_schema.TABLES t ON t.TABLE_SCHEMA = c.TABLE_SCHEMA AND t.TABLE_NAME = c.TABLE_NAME WHERE c.TABLE_SCHEMA = @schema AND t.TABLE_TYPE = 'BASE TABLE' ORDER BY c.TABLE_NAME, c.ORDINAL_POSITION", schema))
			using (var reader = command.ExecuteReader())
				while (reader.Read())
				{
					if (!tables.TryGetValue(reader.GetString(0), out var columns))
						tables[reader.GetString(0)] = columns = new List<string>();
					columns.Add(reader.GetString(1));
				}
			return tables;
		}

		/// <summary>
		/// The primary key's columns, else those of the first unique index; empty when there is neither.
		/// </summary>
		private static List<string> ReadKey(IDbConnection session, string schema, string table)
		{
			var keys = new List<(string Index, string Column)>();
			// The ORDER BY puts the rows of PRIMARY first, then the other unique indexes by name,
			// each in column order, so the index on the first row is the one chosen. For example,
			// PRIMARY(id) with ux(a,b) gives [id], and ux(a,b) alone gives [a, b].
			using (var command = Command(session, "SELECT INDEX_NAME, COLUMN_NAME FROM information_schema.STATISTICS WHERE TABLE_SCHEMA = @schema AND TABLE_NAME = @table AND NON_UNIQUE = 0 ORDER BY INDEX_NAME = 'PRIMARY' DESC, INDEX_NAME, SEQ_IN_INDEX", schema, table))
			using (var reader = command.ExecuteReader())
				while (reader.Read())
					keys.Add((reader.GetString(0), reader.GetString(1)));
			return keys.Count == 0 ? new List<string>() : keys.Where(k => k.Index == keys[0].Index).Select(k => k.Column).ToList();
		}

		private static Dictionary<string, object[]> ReadRows(IDbConnection session, DataComparisonObject o)
		{
			// A later row with the same key string replaces the earlier one.
			var rows = new Dictionary<string, object[]>();
			var keys = o.KeyColumns.Select(o.Columns.IndexOf).ToList();
			using (var command = session.CreateCommand())
			{
				// The table name has no schema prefix, so the query reads from the session's
				// current schema.
				command.CommandText = "SELECT " + string.Join(", ", o.Columns.Select(DatabaseMetadataProvider.Quote)) + " FROM " + DatabaseMetadataProvider.Quote(o.TableName);
				using (var reader = command.ExecuteReader())
					while (reader.Read())
					{
						var values = new object[o.Columns.Count];
						reader.GetValues(values);
						rows[string.Join("\u0001", keys.Select(i => DataComparisonResult.Literal(values[i])))] = values;
					}
			}
			return rows;
		}

		/// <summary>
		/// DataResult is passed on by reference, so both comparisons share one result object.
		/// </summary>
		public override void CopyTo(DatabaseComparison target)
		{
			base.CopyTo(target);
			if (target is DataComparison data)
				data.DataResult = DataResult;
		}
	}
}
