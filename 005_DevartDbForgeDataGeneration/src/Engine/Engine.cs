using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using Devart.DbForge.Data;
using Devart.DbForge.DataGeneration.Generators;
using Devart.DbForge.DataGeneration.Interfaces;
using Devart.DbForge.DataGeneration.MySql.Options;
using Devart.DbForge.DataGeneration.Options;
using Devart.DbForge.DataGeneration.Serialization;
using Devart.DbForge.MySql;
using Devart.DbForge.Repository;
using Devart.Shell;

namespace Devart.DbForge.DataGeneration
{
	/// <summary>
	/// A generator class as its attributes describe it.
	/// </summary>
	public class GeneratorDescriptor
	{
		private static readonly string[] NeedInput = { "QueryValuesGenerator", "TableValuesGenerator", "TextFileGenerator", "ConstantGenerator", "PythonGenerator" };

		public GeneratorDescriptor(Type type)
		{
			Type = type;
			Id = new Guid(type.GetCustomAttribute<GuidAttribute>(false).Value);
			Info = type.GetCustomAttribute<DgInfoAttribute>(true);
			OptionsType = type.GetCustomAttribute<DgOptionsTypeAttribute>(true)?.Type;
			View = type.GetCustomAttribute<DgOptionViewAttribute>(true);
			Keys = new HashSet<string>(type.GetCustomAttributes<DgGeneratedTypeAttribute>(true).Select(a => a.Type), StringComparer.OrdinalIgnoreCase);
			Patterns = type.GetCustomAttributes<DgMatchPatternAttribute>(true).ToList();
			NeedsInput = NeedInput.Any(n => type.BaseType.Name == n) || type.BaseType.Name.StartsWith("WeightedList");
		}

		public Type Type { get; }
		public Guid Id { get; }
		public DgInfoAttribute Info { get; }
		public Type OptionsType { get; }
		public DgOptionViewAttribute View { get; }
		public HashSet<string> Keys { get; }
		public List<DgMatchPatternAttribute> Patterns { get; }
		public bool NeedsInput { get; }

		public string Name => (Info?.Name != null ? new StringResourceAttribute(Info.ResourceSource, Info.Name).GetValue() : null)
			?? Type.Name.Replace("MySQL", "").Replace("MySql", "").Replace("Generator", "");

		/// <summary>
		/// The priority for the column, or null when the generator does not fit it.
		/// </summary>
		public int? GetPriority(string table, DgColumn column)
		{
			if (!Keys.Contains(column.ColumnType.Key))
				return null;
			var matched = Patterns.Where(p => p.IsMatch(table, column.Name)).ToList();
			if (Patterns.Count == 0)
				return 0;
			return matched.Count == 0 ? (int?)null : matched.Max(p => p.Priority);
		}

		public override string ToString() => Name;
	}

	/// <summary>
	/// The generators of this module and the choice of one for a column.
	/// </summary>
	public static class GeneratorRegistry
	{
		private static List<GeneratorDescriptor> all;

		public static IList<GeneratorDescriptor> All => all ?? (all = typeof(GeneratorRegistry).Assembly.GetTypes()
			.Where(t => typeof(DataGenerator).IsAssignableFrom(t) && !t.IsAbstract && t.IsDefined(typeof(GuidAttribute), false)
				&& (t.IsDefined(typeof(DgGeneratedTypeAttribute), true)))
			.Select(t => new GeneratorDescriptor(t)).ToList());

		public static GeneratorDescriptor Find(Guid id) => All.FirstOrDefault(d => d.Id == id);

		/// <summary>
		/// The generators that fit the column, the one to preselect first: highest priority, then a
		/// pattern naming the column, then a base generator, then one that needs no input.
		/// </summary>
		public static List<GeneratorDescriptor> GetGenerators(string table, DgColumn column)
		{
			return All.Select(d => new { d, p = d.GetPriority(table, column) }).Where(x => x.p != null)
				.OrderByDescending(x => x.p)
				.ThenByDescending(x => x.d.Patterns.Any(p => p.Column != ".*" && p.IsMatch(table, column.Name)))
				.ThenByDescending(x => x.d.Info?.IsBaseGenerator == true)
				.ThenBy(x => x.d.NeedsInput)
				.Select(x => x.d).ToList();
		}

		private static IocContainer fallback;

		/// <summary>
		/// The module's registrations when the shell has not loaded them (a document built outside the shell).
		/// </summary>
		private static IocContainer Fallback
		{
			get
			{
				if (fallback == null)
					new MySql.IocModuleRegistration().Register(fallback = new IocContainer());
				return fallback;
			}
		}

		public static GeneratorOptions CreateOptions(GeneratorDescriptor descriptor, DgColumn column, DgSettings settings)
		{
			var type = descriptor.OptionsType ?? typeof(DefaultGeneratorOptions);
			var container = ServiceManager.Container.IsRegistered(typeof(IDgColumnTypeHelper)) ? ServiceManager.Container : Fallback;
			// Options made of child options (geometry) build them in the constructor that takes the column.
			var withColumn = type.GetConstructor(new[] { typeof(IIocContainer), typeof(DgColumn) });
			var options = (GeneratorOptions)(withColumn != null ? withColumn.Invoke(new object[] { container, column }) : Activator.CreateInstance(type));
			options.Container = container;
			options.Assign(column, settings);
			if (options is IntegerGeneratorOptions integer)
				integer.ApplyDefaults();
			return options;
		}

		/// <summary>
		/// Builds the generator with the constructor that takes the options' type.
		/// </summary>
		public static DataGenerator Create(GeneratorDescriptor descriptor, GeneratorOptions options)
		{
			var ctor = descriptor.Type.GetConstructors().First(c => c.GetParameters().Length == 1 && c.GetParameters()[0].ParameterType.IsInstanceOfType(options));
			return (DataGenerator)ctor.Invoke(new object[] { options });
		}
	}

	[Serializable]
	public class DefaultGeneratorOptions : CommonGeneratorOptions
	{
	}

	public class MySqlColumnTypeHelper : IDgColumnTypeHelper
	{
		private static readonly string[] Integers = { "TINYINT", "SMALLINT", "MEDIUMINT", "INT", "BIGINT", "YEAR", "BIT" };
		public bool IsUnsigned(DgColumnType type) => type.IsUnsigned;
		public bool IsInteger(DgColumnType type) => Integers.Contains(type.Name);
		public bool IsFloat(DgColumnType type) => type.Name == "FLOAT" || type.Name == "DOUBLE";
		public bool IsNumeric(DgColumnType type) => type.Name == "DECIMAL" || type.Name == "NUMERIC";
		public bool IsDateTimeOffset(DgColumnType type) => false;
		public bool IsDateTime(DgColumnType type) => type.Name == "DATE" || type.Name == "DATETIME" || type.Name == "TIMESTAMP" || type.Name == "TIME";
	}

	internal class DgContext : IDgContext
	{
		public int RowIndex { get; set; }
		public IDbConnection Connection { get; set; }
	}

	/// <summary>
	/// Reads the tables and columns of a database and fits a generator to each column.
	/// </summary>
	public static class DgSchemaReader
	{
		public static List<DgTableModel> Describe(IDbConnection session, string database, DgSettings settings)
		{
			var tables = new List<DgTableModel>();
			using (var command = session.CreateCommand())
			{
				command.CommandText = "SELECT c.TABLE_NAME, c.COLUMN_NAME, c.DATA_TYPE, c.COLUMN_TYPE, c.CHARACTER_MAXIMUM_LENGTH, c.NUMERIC_PRECISION, c.NUMERIC_SCALE, c.IS_NULLABLE, c.EXTRA " +
					"FROM information_schema.COLUMNS c JOIN information_schema.TABLES t ON t.TABLE_SCHEMA = c.TABLE_SCHEMA AND t.TABLE_NAME = c.TABLE_NAME " +
					"WHERE c.TABLE_SCHEMA = :db AND t.TABLE_TYPE = 'BASE TABLE' ORDER BY c.TABLE_NAME, c.ORDINAL_POSITION";
				var parameter = command.CreateParameter();
				parameter.ParameterName = "db";
				parameter.Value = database;
				command.Parameters.Add(parameter);
				using (var reader = command.ExecuteReader())
					while (reader.Read())
					{
						var tableName = reader.GetString(0);
						var table = tables.LastOrDefault(t => t.Name == tableName);
						if (table == null)
							tables.Add(table = new DgTableModel { Name = tableName, RowsCount = settings.RowsCount });
						var extra = reader.IsDBNull(8) ? "" : reader.GetString(8);
						var column = new DgColumn
						{
							Name = reader.GetString(1),
							ColumnType = DgColumnType.Parse(reader.GetString(2), reader.GetString(3), reader.IsDBNull(4) ? (long?)null : System.Convert.ToInt64(reader.GetValue(4)),
								reader.IsDBNull(5) ? (int?)null : System.Convert.ToInt32(reader.GetValue(5)), reader.IsDBNull(6) ? (int?)null : System.Convert.ToInt32(reader.GetValue(6))),
							IsNullable = reader.GetString(7) == "YES",
							IsAutoIncrement = extra.IndexOf("auto_increment", StringComparison.OrdinalIgnoreCase) >= 0,
							IsGenerated = extra.IndexOf("GENERATED", StringComparison.OrdinalIgnoreCase) >= 0
						};
						table.Columns.Add(CreateColumnModel(tableName, column, settings));
					}
			}
			return tables;
		}

		/// <summary>
		/// The column with its preselected generator; auto-increment and generated columns are left
		/// to the server.
		/// </summary>
		public static DgColumnModel CreateColumnModel(string table, DgColumn column, DgSettings settings)
		{
			var model = new DgColumnModel { Name = column.Name, Column = column, Checked = !column.IsAutoIncrement && !column.IsGenerated };
			var generator = GeneratorRegistry.GetGenerators(table, column).FirstOrDefault();
			if (generator == null)
				model.Checked = false;
			else
				SetGenerator(model, generator, settings);
			return model;
		}

		public static void SetGenerator(DgColumnModel model, GeneratorDescriptor generator, DgSettings settings)
		{
			model.GeneratorId = generator.Id;
			model.GeneratorOptions = GeneratorRegistry.CreateOptions(generator, model.Column, settings);
		}
	}

	/// <summary>
	/// The server's databases as the document's connection sees them; the database named also holds
	/// its tables and their columns, read by the schema reader.
	/// </summary>
	public class DgObjectRepository : IObjectRepository
	{
		private readonly MySqlDataConnection connection;
		private readonly string database;

		public DgObjectRepository(MySqlDataConnection connection, string database)
		{
			this.connection = connection;
			this.database = database;
		}

		public IEnumerable<IDbObjectModel> GetRootObjects(DbObjectType type)
		{
			return connection.GetDatabases().Select(name => name == database ? Describe(name) : new DbObjectModel(name, DbObjectType.Database)).Where(m => m.Type == type).ToList();
		}

		private DbObjectModel Describe(string name)
		{
			var model = new DbObjectModel(name, DbObjectType.Database);
			var session = (IDbConnection)connection.LockConnection(new LockConnectionContext(name));
			try
			{
				foreach (var table in DgSchemaReader.Describe(session, name, new DgSettings()))
				{
					var tableModel = new DbObjectModel(table.Name, DbObjectType.Table);
					tableModel.Children.AddRange(table.Columns.Select(c => new DbObjectModel(c.Name, DbObjectType.Column)));
					model.Children.Add(tableModel);
				}
			}
			finally
			{
				connection.UnlockConnection(session);
			}
			return model;
		}
	}

	/// <summary>
	/// Lists the server's databases, the chosen database's tables or the chosen table's columns as
	/// the values of a table-values generator's Database, Table and ColumnName.
	/// </summary>
	public class DgObjectNameConverter : StringConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			var options = (DatabaseTableValuesGeneratorOptions)context.Instance;
			var repository = new DgObjectRepository(options.Server, options.Database);
			var models = context.PropertyDescriptor.Name == nameof(options.Database) ? repository.GetRootObjects(DbObjectType.Database)
				: new MySql.MySqlDgObjectRepositoryWrapper(repository).GetModels(DbObjectType.Table);
			if (context.PropertyDescriptor.Name == nameof(options.ColumnName))
				models = models.Where(t => t.Name == options.Table).SelectMany(t => t.Members.GetMembersOfType(DbObjectType.Column));
			return new StandardValuesCollection(models.Select(m => m.Name).ToList());
		}
	}

	/// <summary>
	/// Generates the rows of the checked tables and runs them as INSERTs or writes them as a script.
	/// </summary>
	public class DgPopulator
	{
		private readonly DocSerializeModel model;
		private readonly DataSyncOptionGroup options;

		public DgPopulator(DocSerializeModel model, DataSyncOptionGroup options)
		{
			this.model = model;
			this.options = options;
		}

		private IEnumerable<DgTableModel> Tables => model.Tables.Where(t => t.Checked && t.Columns.Any(c => c.Checked));

		/// <summary>
		/// The first options error of a checked column, as "table.column: message"; null when all are valid.
		/// </summary>
		public string Validate()
		{
			foreach (var table in Tables)
				foreach (var column in table.Columns.Where(c => c.Checked))
				{
					column.GeneratorOptions.Column = column.Column;
					if (!column.GeneratorOptions.Validate(out var error))
						return table.Name + "." + column.Name + ": " + error.Message;
				}
			return null;
		}

		private static List<Tuple<DgColumnModel, DataGenerator>> Generators(DgTableModel table)
		{
			return table.Columns.Where(c => c.Checked).Select(c =>
			{
				c.GeneratorOptions.Column = c.Column;
				c.GeneratorOptions.RowsCountToGenerate = table.RowsCount;
				return Tuple.Create(c, GeneratorRegistry.Create(GeneratorRegistry.Find(c.GeneratorId), c.GeneratorOptions));
			}).ToList();
		}

		private static string Quote(string name) => "`" + name.Replace("`", "``") + "`";

		private static bool IsSpatial(DgColumnModel c) => MySql.MySqlGeometryHelper.IsSpatial(c.Column.ColumnType);

		/// <summary>
		/// The table's (or trigger's) name, with its database when UseSchemaNamePrefix is on.
		/// </summary>
		private string Name(string name) => (options.UseSchemaNamePrefix ? Quote(model.Database) + "." : "") + Quote(name);

		/// <summary>
		/// The statements that run before the table's rows as the options say (an ARCHIVE table made
		/// InnoDB, its triggers, CHECK constraints and secondary indexes dropped) and those that restore
		/// it after them: the triggers first, as only keys and checks can fail on the new rows, then the
		/// keys, the checks and the engine; read from the server's definitions.
		/// </summary>
		private Tuple<List<string>, List<string>> Prepare(IDbConnection session, string table)
		{
			var before = new List<string>();
			var after = new List<string>();
			var name = Name(table);
			var ifExists = options.IncludeIfExists ? "IF EXISTS " : "";
			string archive = null;
			if (options.ConvertFromArchiveEngine && string.Equals(Query(session, "SELECT ENGINE FROM information_schema.TABLES WHERE TABLE_SCHEMA = :db AND TABLE_NAME = :t", table, 0).FirstOrDefault(), "ARCHIVE", StringComparison.OrdinalIgnoreCase))
			{
				before.Add("ALTER TABLE " + name + " ENGINE = InnoDB");
				archive = "ALTER TABLE " + name + " ENGINE = ARCHIVE";
			}
			if (options.DisableDmlTriggers)
			{
				var triggers = Query(session, "SELECT TRIGGER_NAME FROM information_schema.TRIGGERS WHERE EVENT_OBJECT_SCHEMA = :db AND EVENT_OBJECT_TABLE = :t ORDER BY ACTION_ORDER", table, 0);
				before.AddRange(triggers.Select(t => "DROP TRIGGER " + ifExists + Name(t)));
				// The trigger is created under the name that its DROP has, so a prefixed one needs no USE.
				after.AddRange(triggers.SelectMany(t => Query(session, "SHOW CREATE TRIGGER " + Quote(model.Database) + "." + Quote(t), null, 2)
					.Select(s => System.Text.RegularExpressions.Regex.Replace(s, @"^(CREATE\s+(?:DEFINER\s*=\s*(?:`(?:[^`]|``)*`|[^\s`])+\s+)?TRIGGER\s+)(?:(?:`(?:[^`]|``)+`|[\w$]+)\s*\.\s*)?(?:`(?:[^`]|``)+`|[\w$]+)", m => m.Groups[1].Value + Name(t)))));
			}
			var lines = Query(session, "SHOW CREATE TABLE " + Quote(model.Database) + "." + Quote(table), null, 1).First().Split('\n').Select(l => l.Trim().TrimEnd(',')).ToList();
			var foreignKeys = lines.Select(l => System.Text.RegularExpressions.Regex.Match(l, @"^CONSTRAINT `(?:[^`]|``)+` FOREIGN KEY \((.*?)\) REFERENCES")).Where(m => m.Success).Select(m => m.Groups[1].Value).ToList();
			var checks = new List<string>();
			var keys = new List<string>();
			foreach (var line in lines)
			{
				var key = System.Text.RegularExpressions.Regex.Match(line, @"^(?:(?:UNIQUE |FULLTEXT |SPATIAL )?KEY (`(?:[^`]|``)+`) \(|CONSTRAINT (`(?:[^`]|``)+`) CHECK \()");
				// A column's own CHECK (MariaDB) ends its line, after any quoted default or comment.
				var columnCheck = System.Text.RegularExpressions.Regex.Match(line, @"^(`(?:[^`]|``)+`(?:[^'`]|'(?:[^'\\]|''|\\.)*'|`(?:[^`]|``)*`)*?) CHECK \(.*\)$");
				// An index that a foreign key needs cannot be dropped; it stays.
				if (options.DropKeys && key.Groups[1].Success && !foreignKeys.Any(k => line.Substring(key.Length).StartsWith(k + ")") || line.Substring(key.Length).StartsWith(k + ",")))
				{
					before.Add("ALTER TABLE " + name + " DROP INDEX " + ifExists + key.Groups[1].Value);
					keys.Add("ALTER TABLE " + name + " ADD " + line);
				}
				else if (options.DropCheckConstraints && key.Groups[2].Success)
				{
					before.Add("ALTER TABLE " + name + " DROP CONSTRAINT " + ifExists + key.Groups[2].Value);
					checks.Add("ALTER TABLE " + name + " ADD " + line);
				}
				else if (options.DropCheckConstraints && columnCheck.Success)
				{
					before.Add("ALTER TABLE " + name + " MODIFY COLUMN " + columnCheck.Groups[1].Value);
					checks.Add("ALTER TABLE " + name + " MODIFY COLUMN " + line);
				}
			}
			after.AddRange(keys);
			after.AddRange(checks);
			if (archive != null)
				after.Add(archive);
			return Tuple.Create(before, after);
		}

		/// <summary>
		/// One column of the rows that the SQL gives; :db and :t are the database and the table.
		/// </summary>
		private List<string> Query(IDbConnection session, string sql, string table, int column)
		{
			var list = new List<string>();
			using (var command = session.CreateCommand())
			{
				command.CommandText = sql;
				foreach (var value in new[] { Tuple.Create("db", model.Database), Tuple.Create("t", table) }.Where(v => table != null))
				{
					var parameter = command.CreateParameter();
					parameter.ParameterName = value.Item1;
					parameter.Value = value.Item2;
					command.Parameters.Add(parameter);
				}
				using (var reader = command.ExecuteReader())
					while (reader.Read())
						list.Add(Convert.ToString(reader.GetValue(column), CultureInfo.InvariantCulture));
			}
			return list;
		}

		/// <summary>
		/// Inserts the rows through parameters on the session, in pages of CommitPageLength when
		/// UseCommitMode is on; returns the number of rows inserted.
		/// </summary>
		public int Execute(IDbConnection session)
		{
			var error = Validate();
			if (error != null)
				throw new InvalidOperationException(error);
			var total = 0;
			Run(session, options.DisableForeignKeys ? "SET FOREIGN_KEY_CHECKS = 0" : null);
			try
			{
				foreach (var table in Tables)
				{
					var generators = Generators(table);
					var sql = "INSERT INTO " + Name(table.Name) + " (" + string.Join(", ", generators.Select(g => Quote(g.Item1.Name))) + ") VALUES ("
						+ string.Join(", ", generators.Select((g, i) => IsSpatial(g.Item1) ? "ST_GeomFromWKB(:p" + i + ")" : ":p" + i)) + ")";
					var steps = Prepare(session, table.Name);
					steps.Item1.ForEach(s => Run(session, s));
					var transaction = session.BeginTransaction();
					Exception failure = null;
					try
					{
						var context = new DgContext { Connection = session };
						for (var row = 0; row < table.RowsCount; row++)
						{
							context.RowIndex = row;
							using (var command = session.CreateCommand())
							{
								command.Transaction = transaction;
								command.CommandText = sql;
								for (var i = 0; i < generators.Count; i++)
								{
									var parameter = command.CreateParameter();
									parameter.ParameterName = "p" + i;
									parameter.Value = generators[i].Item2.Generate(context) ?? DBNull.Value;
									command.Parameters.Add(parameter);
								}
								command.ExecuteNonQuery();
							}
							total++;
							if (options.UseCommitMode && (row + 1) % Math.Max(1, options.CommitPageLength) == 0)
							{
								transaction.Commit();
								transaction = session.BeginTransaction();
							}
						}
						transaction.Commit();
					}
					catch (Exception e)
					{
						failure = e;
					}
					// An uncommitted page is rolled back before the table is restored. Every restore step
					// runs; the first error, of the rows or of a step, reaches the caller.
					transaction.Dispose();
					foreach (var step in steps.Item2)
						try
						{
							Run(session, step);
						}
						catch (Exception e)
						{
							failure = failure ?? e;
						}
					if (failure != null)
						System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
				}
			}
			finally
			{
				Run(session, options.DisableForeignKeys ? "SET FOREIGN_KEY_CHECKS = 1" : null);
			}
			return total;
		}

		private static void Run(IDbConnection session, string sql)
		{
			if (sql == null)
				return;
			using (var command = session.CreateCommand())
			{
				command.CommandText = sql;
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// The population script with literal values: one INSERT per row, or bulk INSERTs whose text
		/// stays under BulkMaxSize when LimitBulk is on; the session reads the tables' definitions.
		/// </summary>
		public string CreateScript(IDbConnection session)
		{
			var error = Validate();
			if (error != null)
				throw new InvalidOperationException(error);
			var script = new StringBuilder();
			var end = options.UseDelimiter ? "$$" : ";";
			if (!options.ExcludeComments)
				script.AppendLine("-- Data population script, " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
			if (options.UseDelimiter)
				script.AppendLine("DELIMITER " + end);
			if (options.IncludeUseDatabase)
				script.AppendLine("USE " + Quote(model.Database) + end);
			if (options.DisableForeignKeys)
				script.AppendLine("SET FOREIGN_KEY_CHECKS = 0" + end);
			foreach (var table in Tables)
			{
				var generators = Generators(table);
				if (!options.ExcludeComments)
					script.AppendLine("-- " + table.Name + ": " + table.RowsCount + " rows");
				var steps = Prepare(session, table.Name);
				steps.Item1.ForEach(s => script.AppendLine(s + end));
				var head = "INSERT INTO " + Name(table.Name) + " (" + string.Join(", ", generators.Select(g => Quote(g.Item1.Name))) + ") VALUES";
				var context = new DgContext();
				var bulk = new StringBuilder();
				for (var row = 0; row < table.RowsCount; row++)
				{
					context.RowIndex = row;
					var values = "(" + string.Join(", ", generators.Select(g => Literal(g.Item2.Generate(context), IsSpatial(g.Item1)))) + ")";
					if (!options.BulkInsert)
						script.AppendLine(head + " " + values + end);
					else
					{
						if (bulk.Length > 0 && options.LimitBulk && bulk.Length + values.Length > options.BulkMaxSize)
						{
							script.Append(bulk).AppendLine(end);
							bulk.Clear();
						}
						bulk.Append(bulk.Length == 0 ? head + "\r\n  " : ",\r\n  ").Append(values);
					}
					if (options.UseCommitMode && (row + 1) % Math.Max(1, options.CommitPageLength) == 0)
					{
						if (bulk.Length > 0)
							script.Append(bulk).AppendLine(end);
						bulk.Clear();
						script.AppendLine("COMMIT" + end);
					}
				}
				if (bulk.Length > 0)
					script.Append(bulk).AppendLine(end);
				// A trigger's body holds ';', so it is created under another delimiter.
				steps.Item2.ForEach(s => script.AppendLine(options.UseDelimiter || !s.StartsWith("CREATE") ? s + end : "DELIMITER $$\r\n" + s + "$$\r\nDELIMITER ;"));
			}
			if (options.DisableForeignKeys)
				script.AppendLine("SET FOREIGN_KEY_CHECKS = 1" + end);
			if (options.UseDelimiter)
				script.AppendLine("DELIMITER ;");
			return script.ToString();
		}

		public static string Literal(object value, bool spatial)
		{
			switch (value)
			{
				case null:
				case DBNull _:
					return "NULL";
				case byte[] bytes:
					var hex = "X'" + BitConverter.ToString(bytes).Replace("-", "") + "'";
					return spatial ? "ST_GeomFromWKB(" + hex + ")" : hex;
				case bool b:
					return b ? "1" : "0";
				case DateTime d:
					return "'" + d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
				case TimeSpan t:
					return "'" + (t < TimeSpan.Zero ? "-" : "") + ((int)Math.Abs(t.TotalHours)).ToString(CultureInfo.InvariantCulture) + t.ToString(@"\:mm\:ss") + "'";
				case string s:
					return "'" + s.Replace("\\", "\\\\").Replace("'", "''") + "'";
				case IFormattable f when !(value is Enum):
					return f.ToString(null, CultureInfo.InvariantCulture);
				default:
					return "'" + value.ToString().Replace("\\", "\\\\").Replace("'", "''") + "'";
			}
		}
	}
}
