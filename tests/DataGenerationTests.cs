/*
 * Tests data generation against a live MySQL server on the local machine, with some tests needing
 * no server at all. Most database tests call NewDocument to rebuild the dg_test database with its
 * people table and bind a document to it. They then change generator options, run Populate either
 * to execute against the server or to write a script file, and read the outcome back through plain
 * SQL. The server-free tests work through the generator registry: Col describes a column, and
 * Values creates options and a generator for it and draws samples. Several tests reuse the same
 * database names and temp file paths, so they depend on xUnit's default of running one class's
 * tests one after another.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Devart.DbForge;
using Devart.DbForge.DataGeneration;
using Devart.DbForge.DataGeneration.MySql;
using Devart.DbForge.DataGeneration.MySql.Options;
using Devart.DbForge.DataGeneration.Serialization;
using Devart.DbForge.MySql;
using Devart.Shell;
using Xunit;

namespace Tests
{
	public class DataGenerationTests
	{
		/// <summary>
		/// Every helper and test opens its own session from this single connection description,
		/// picks the database by name and disposes the session when done. The account it names must
		/// exist on the local server for any database test to run.
		/// </summary>
		private static readonly MySqlDataConnection Connection = new MySqlDataConnection { Name = "local", Host = "127.0.0.1", Port = 3306, User = "datagen", Password = "datagen" };

		/// <summary>
		/// Runs statements that return no rows in a fresh session, optionally tied to a database.
		/// Some callers put several semicolon-separated statements in one text.
		/// </summary>
		private static void Sql(string database, string sql)
		{
			using (var session = Connection.OpenSession(database))
			using (var command = session.CreateCommand())
			{
				command.CommandText = sql;
				command.ExecuteNonQuery();
			}
		}

		private static DataGenDocument NewDocument()
		{
			// Dropping and recreating dg_test gives each caller an empty people table, so row
			// counts asserted later start from zero.
			Sql(null, "DROP DATABASE IF EXISTS dg_test; CREATE DATABASE dg_test");
			// The columns cover an auto-increment key, an unsigned tinyint, a signed smallint, two
			// varchars and a set. One varchar is named isbn, like the column used elsewhere to
			// show name-based generator choice.
			Sql("dg_test", "CREATE TABLE people (id INT AUTO_INCREMENT PRIMARY KEY, age TINYINT UNSIGNED NOT NULL, score SMALLINT, name VARCHAR(20), isbn VARCHAR(13), tags SET('a','b','c'))");
			var container = new IocContainer();
			// The module registration fills the container before the document is built from it,
			// and the document is bound only after that.
			new IocModuleRegistration().Register(container);
			var document = new DataGenDocument(new DocumentData(), container);
			// After binding, document.Model holds the tables of dg_test, which the Column helper
			// searches.
			document.Bind(Connection, "dg_test");
			return document;
		}

		/// <summary>
		/// Looks only in the first table, which is enough because every database bound here has one
		/// table. First throws if no column has that name.
		/// </summary>
		private static DgColumnModel Column(DataGenDocument document, string name) => document.Model.Tables[0].Columns.First(c => c.Name == name);

		[Fact]
		public void NewDocumentChoosesGeneratorsAndPopulatesTheDatabase()
		{
			var document = NewDocument();
			// The generator id stored on each bound column is resolved through the registry, and
			// only the type name is compared.
			Assert.Equal("MySqlUnsignedTinyIntegerGenerator", GeneratorRegistry.Find(Column(document, "age").GeneratorId).Type.Name);
			Assert.Equal("MySqlVarcharGenerator", GeneratorRegistry.Find(Column(document, "name").GeneratorId).Type.Name);
			Assert.False(Column(document, "id").Checked);
			var age = (MySqlTinyIntegerGeneratorOptions)Column(document, "age").GeneratorOptions;
			// Raising the minimum on an unsigned tinyint to 200 leaves 200 to 255. All ten preview
			// values must respect it, so Preview has to read the options as they stand now.
			age.MinValue = 200;
			document.Model.Tables[0].RowsCount = 50;
			Assert.Equal(10, DataGenDocument.Preview(Column(document, "age"), 10).Count(v => int.Parse(v) >= 200));

			// Committing every 7 rows over 50 rows makes seven full pages and one page of a single
			// row (7 × 7 = 49). The count of 50 checked below therefore also covers that last
			// short page.
			document.Populate(new DataSyncOptionGroup { SynchronizeType = Devart.DbForge.DataGeneration.SynchronizeType.Execute, UseCommitMode = true, CommitPageLength = 7 }, null);

			using (var session = Connection.OpenSession("dg_test"))
			using (var command = session.CreateCommand())
			{
				// One query gathers the row count, the age bounds and the longest name, so a
				// single read checks all of them.
				command.CommandText = "SELECT COUNT(*), MIN(age), MAX(age), MAX(CHAR_LENGTH(name)) FROM people";
				using (var reader = command.ExecuteReader())
				{
					Assert.True(reader.Read());
					Assert.Equal(50L, Convert.ToInt64(reader.GetValue(0)));
					// 255 is the upper limit of an unsigned tinyint, and 200 is the minimum set
					// above.
					Assert.True(Convert.ToInt32(reader.GetValue(1)) >= 200 && Convert.ToInt32(reader.GetValue(2)) <= 255);
					// 20 is the declared VARCHAR(20) length of name.
					Assert.True(Convert.ToInt32(reader.GetValue(3)) <= 20);
				}
			}
		}

		[Fact]
		public void ScriptToFileHoldsLiteralInserts()
		{
			var document = NewDocument();
			document.Model.Tables[0].RowsCount = 5;
			// The path is fixed, so each run overwrites the previous script.
			var file = Path.Combine(Path.GetTempPath(), "dg_test_script.sql");
			// SaveToFile writes the script to the given path instead of running it, and
			// DisableForeignKeys adds the statement asserted below.
			document.Populate(new DataSyncOptionGroup { SynchronizeType = Devart.DbForge.DataGeneration.SynchronizeType.SaveToFile, DisableForeignKeys = true }, file);
			var script = File.ReadAllText(file);
			Assert.Contains("USE `dg_test`;", script);
			Assert.Contains("SET FOREIGN_KEY_CHECKS = 0;", script);
			// Five rows give five INSERT lines, so each row gets its own statement. The table name
			// carries the database because UseSchemaNamePrefix keeps its default, which
			// SyncOptionsReadWriteAndCompare shows is on.
			Assert.Equal(5, script.Split('\n').Count(l => l.StartsWith("INSERT INTO `dg_test`.`people`")));
		}

		[Fact]
		public void PopulateOptionsDropAndRestoreIndexesChecksAndTriggers()
		{
			var document = NewDocument();
			// Adds an index, a named table check and a column-level check on age, giving the
			// script three kinds of objects to drop and restore. The expected output removes the
			// column check by redefining the column with MODIFY COLUMN.
			Sql("dg_test", "ALTER TABLE people ADD KEY idx_score (score), ADD CONSTRAINT chk_score CHECK (score >= 0), MODIFY age TINYINT UNSIGNED NOT NULL CHECK (age > 1)");
			Sql("dg_test", "CREATE TRIGGER trg BEFORE INSERT ON people FOR EACH ROW BEGIN SET NEW.name = 'trg'; END");
			((Devart.DbForge.DataGeneration.Options.SmallIntegerGeneratorOptions)Column(document, "score").GeneratorOptions).MinValue = 0;
			((MySqlTinyIntegerGeneratorOptions)Column(document, "age").GeneratorOptions).MinValue = 2;
			// The minimums just set (score 0, age 2) keep every generated row inside both checks,
			// so the checks can be added back after the rows go in.
			// FailingRestoreStepStillCreatesTheTriggerThatAPrefixedScriptNamesWithItsDatabase
			// covers a row that breaks them.
			document.Model.Tables[0].RowsCount = 3;
			// With the schema prefix off, names appear unqualified. The $$ delimiter lets the
			// trigger body's semicolon pass, and IF EXISTS and no comments keep the script stable
			// enough to compare line by line.
			var options = new DataSyncOptionGroup { SynchronizeType = Devart.DbForge.DataGeneration.SynchronizeType.SaveToFile, UseSchemaNamePrefix = false, UseDelimiter = true,
				DropKeys = true, DropCheckConstraints = true, IncludeIfExists = true, ExcludeComments = true };
			var file = Path.Combine(Path.GetTempPath(), "dg_test_options.sql");
			document.Populate(options, file);
			// INSERT lines carry random data and the DEFINER clause names the server account, so
			// both are taken out before the exact comparison.
			var lines = File.ReadAllLines(file).Where(l => !l.StartsWith("INSERT INTO `people` (")).Select(l => System.Text.RegularExpressions.Regex.Replace(l, "DEFINER=\\S+ ", ""));
			// Expected order: drop the trigger, strip the age check, drop the index and chk_score,
			// insert (filtered out), then recreate the trigger, index, age check and chk_score in
			// that sequence.
			Assert.Equal(new[] { "DELIMITER $$", "USE `dg_test`$$", "DROP TRIGGER IF EXISTS `trg`$$",
				"ALTER TABLE `people` MODIFY COLUMN `age` tinyint(3) unsigned NOT NULL$$", "ALTER TABLE `people` DROP INDEX IF EXISTS `idx_score`$$", "ALTER TABLE `people` DROP CONSTRAINT IF EXISTS `chk_score`$$",
				"CREATE TRIGGER `trg` BEFORE INSERT ON people FOR EACH ROW BEGIN SET NEW.name = 'trg'; END$$", "ALTER TABLE `people` ADD KEY `idx_score` (`score`)$$",
				"ALTER TABLE `people` MODIFY COLUMN `age` tinyint(3) unsigned NOT NULL CHECK (`age` > 1)$$", "ALTER TABLE `people` ADD CONSTRAINT `chk_score` CHECK (`score` >= 0)$$", "DELIMITER ;" }, lines);

			// The same options now run against the server, with the schema prefix turned back on.
			options.SynchronizeType = Devart.DbForge.DataGeneration.SynchronizeType.Execute;
			options.UseSchemaNamePrefix = true;
			document.Populate(options, null);
			// Only this row, inserted after Populate, should get name 'trg'.
			Sql("dg_test", "INSERT INTO people (age, score) VALUES (5, 5)");
			using (var session = Connection.OpenSession("dg_test"))
			using (var command = session.CreateCommand())
			{
				// Two statements return two result sets, read one after the other below.
				command.CommandText = "SELECT SUM(name = 'trg'), COUNT(*) FROM people; SHOW CREATE TABLE people";
				using (var reader = command.ExecuteReader())
				{
					// The trigger was off while the rows went in and works again after.
					Assert.True(reader.Read());
					// Three generated rows plus the manual insert make 4, and exactly 1 of them
					// carries 'trg'.
					Assert.Equal(new long[] { 1, 4 }, new[] { Convert.ToInt64(reader.GetValue(0)), Convert.ToInt64(reader.GetValue(1)) });
					// NextResult moves to the SHOW CREATE TABLE output, whose second column holds
					// the CREATE statement checked for the restored index and checks.
					Assert.True(reader.NextResult() && reader.Read());
					Assert.Contains("KEY `idx_score` (`score`)", reader.GetString(1));
					Assert.Contains("CONSTRAINT `chk_score` CHECK (`score` >= 0)", reader.GetString(1));
					Assert.Contains("CHECK (`age` > 1)", reader.GetString(1));
				}
			}
			options.SynchronizeType = Devart.DbForge.DataGeneration.SynchronizeType.None;
			// With SynchronizeType.None, Populate must return null.
			Assert.Null(document.Populate(options, null));
		}

		[Fact]
		public void FailingRestoreStepStillCreatesTheTriggerThatAPrefixedScriptNamesWithItsDatabase()
		{
			var document = NewDocument();
			Sql("dg_test", "ALTER TABLE people ADD CONSTRAINT chk_score CHECK (score >= 0)");
			// This trigger body is a single statement, with no BEGIN…END block.
			Sql("dg_test", "CREATE TRIGGER trg BEFORE INSERT ON people FOR EACH ROW SET NEW.name = 'trg'");
			var score = (Devart.DbForge.DataGeneration.Options.SmallIntegerGeneratorOptions)Column(document, "score").GeneratorOptions;
			// With score between -50 and -1, every generated row breaks score >= 0, so adding
			// chk_score back after the insert must fail.
			score.MinValue = -50;
			score.MaxValue = -1;
			var options = new DataSyncOptionGroup { SynchronizeType = Devart.DbForge.DataGeneration.SynchronizeType.Execute, DropCheckConstraints = true };
			// The new rows break the check, so it cannot be added again; the trigger comes back all the same.
			Assert.Contains("chk_score", Assert.ThrowsAny<Exception>(() => document.Populate(options, null)).Message);
			// The name on this new row shows whether the trigger exists again.
			Sql("dg_test", "INSERT INTO people (age, score) VALUES (5, -5)");
			using (var session = Connection.OpenSession("dg_test"))
			using (var command = session.CreateCommand())
			{
				// id auto-increments, so the highest id is the row just inserted.
				command.CommandText = "SELECT name FROM people ORDER BY id DESC LIMIT 1";
				Assert.Equal("trg", command.ExecuteScalar());
			}

			options.SynchronizeType = Devart.DbForge.DataGeneration.SynchronizeType.SaveToFile;
			// Without a USE line the script must name the trigger with its database.
			// UseSchemaNamePrefix is still at its default here.
			options.IncludeUseDatabase = false;
			var file = Path.Combine(Path.GetTempPath(), "dg_test_prefix.sql");
			document.Populate(options, file);
			// Single fails unless the prefixed CREATE TRIGGER line appears exactly once.
			var create = File.ReadAllLines(file).Single(l => l.Contains("TRIGGER `dg_test`.`trg` BEFORE INSERT ON people"));
			// The line runs with no default database, so it works only because the trigger name
			// carries dg_test. TrimEnd removes any trailing $ delimiter characters.
			Sql(null, "DROP TRIGGER dg_test.trg; " + create.TrimEnd('$'));
		}

		[Fact]
		public void DataGenerationOptionPageGivesRowsAndPreviewLength()
		{
			// Called only to rebuild dg_test; the document it returns is discarded.
			NewDocument();
			// The shell and a form host the document view, and both are disposed at the end of the
			// block.
			using (var shell = new StartedShell())
			using (var form = new System.Windows.Forms.Form())
			{
				// Both static settings are set before CreateDocument, so the new document and its
				// preview see them.
				DataGenDocument.GeneralOptions.DefaultRowsCount = 7;
				DataGenDocument.GeneralOptions.PreviewRowsCount = 3;
				var document = Module.CreateDocument(Connection, "dg_test");
				Assert.Equal(7, document.Model.Tables[0].RowsCount);
				form.Controls.Add(document.CreateView());
				form.Show();
				// The tree sits in the view's first control. Selecting the node whose Tag is the
				// name column fills the preview list, which must then hold exactly 3 items.
				var tree = form.Controls[0].Controls.OfType<System.Windows.Forms.TreeView>().Single();
				tree.SelectedNode = tree.Nodes[0].Nodes.Cast<System.Windows.Forms.TreeNode>().First(n => n.Tag == Column(document, "name"));
				Assert.Equal(3, form.Controls[0].Controls[0].Controls.OfType<System.Windows.Forms.ListBox>().Single().Items.Count);
			}
		}

		[Fact]
		public void SavedDocumentReopensWithItsGeneratorsAndOptions()
		{
			// 7 is below the column's 20, so the saved value differs from any default based on
			// length.
			var document = NewDocument();
			((MySqlVarcharGeneratorOptions)Column(document, "name").GeneratorOptions).MaxLength = 7;
			var file = Path.Combine(Path.GetTempPath(), "dg_test.dgen");
			document.Save(file);
			// The xsi:type attribute records the concrete options class, which lets Load rebuild
			// the right type.
			Assert.Contains("xsi:type=\"MySqlVarcharGeneratorOptions\"", File.ReadAllText(file));

			// The document is reopened with a new container and empty DocumentData, so it shares
			// only the file with the first one.
			var container = new IocContainer();
			new IocModuleRegistration().Register(container);
			var reopened = new DataGenDocument(new DocumentData(), container);
			reopened.Load(file);
			// The generator id and the changed MaxLength must both survive the round trip.
			Assert.Equal(Column(document, "age").GeneratorId, Column(reopened, "age").GeneratorId);
			Assert.Equal(7, ((MySqlVarcharGeneratorOptions)Column(reopened, "name").GeneratorOptions).MaxLength);
		}

		[Fact]
		public void OldDocumentIsConvertedAndCurrentOneLeftAlone()
		{
			var container = new IocContainer();
			new IocModuleRegistration().Register(container);
			var converter = container.Resolve<DgDocumentConverter>();
			// A minimal old document holds one options element whose xsi:type is the older,
			// unprefixed class name.
			var old = XDocument.Parse("<DocSerializeModel xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"><GeneratorOptions xsi:type=\"TimeGeneratorOptions\" /></DocSerializeModel>");
			Assert.True(converter.NeedConvert(old));
			converter.Convert(old);
			// Convert rewrites the xsi:type in place to the MySQL-specific class. The second
			// NeedConvert returning false shows a converted document is left alone.
			Assert.Equal("MySqlTimeGeneratorOptions", (string)old.Root.Elements().First().Attribute(XName.Get("type", "http://www.w3.org/2001/XMLSchema-instance")));
			Assert.False(converter.NeedConvert(old));
		}

		[Fact]
		public void GeneratorChoiceFollowsTypeKeyPatternAndPriority()
		{
			// Parse takes the raw type, the full definition, the length and two further values
			// passed as null.
			var set = new DgColumn { Name = "tags", ColumnType = DgColumnType.Parse("set", "set('a','b')", null, null, null) };
			Assert.Equal("MySqlSetGenerator", GeneratorRegistry.GetGenerators("t", set)[0].Type.Name);
			var isbn = new DgColumn { Name = "isbn", ColumnType = DgColumnType.Parse("varchar", "varchar(13)", 13, null, null) };
			var generators = GeneratorRegistry.GetGenerators("t", isbn);
			Assert.Contains(generators, g => g.Type.Name == "MySqlVarcharGenerator");
			// A varchar(13) named isbn puts an ISBN generator first, while the plain varchar
			// generator stays on offer.
			Assert.True(generators[0].Type.Name.StartsWith("MySqlISBN"));
			var name = new DgColumn { Name = "name", ColumnType = DgColumnType.Parse("varchar", "varchar(13)", 13, null, null) };
			// The same type under the name name gets no ISBN generator, so the column name drives
			// that choice.
			Assert.DoesNotContain(GeneratorRegistry.GetGenerators("t", name), g => g.Type.Name.StartsWith("MySqlISBN"));
			// An unknown type name yields an empty list rather than an error.
			Assert.Empty(GeneratorRegistry.GetGenerators("t", new DgColumn { Name = "x", ColumnType = new DgColumnType { Name = "NOSUCHTYPE" } }));
		}

		[Fact]
		public void MinGreaterThanMaxIsRefusedAndBlocksPopulate()
		{
			var document = NewDocument();
			var age = (MySqlTinyIntegerGeneratorOptions)Column(document, "age").GeneratorOptions;
			age.MinValue = 100;
			age.MaxValue = 10;
			// Validate reports the inverted range through its out error, using the shared resource
			// message.
			Assert.False(age.Validate(out var error));
			Assert.Equal(DataGeneratorSR.ValidationMinGreaterThanMax, error.Message);
			// Invalid generator options make even default sync options refuse to populate.
			Assert.Throws<InvalidOperationException>(() => document.Populate(new DataSyncOptionGroup(), null));
		}

		[Fact]
		public void SyncOptionsReadWriteAndCompare()
		{
			var a = new DataSyncOptionGroup();
			var b = new DataSyncOptionGroup();
			// CommitPageLength defaults to 200. BackupDatabase is unsupported: reading it gives
			// false, but writing it throws.
			Assert.Equal(200, a.GetValue("CommitPageLength"));
			Assert.True(a.IsOptionSupported("DropDefaultConstraints"));
			Assert.False(a.IsOptionSupported("BackupDatabase"));
			Assert.False((bool)a.GetValue("BackupDatabase"));
			Assert.Throws<NotSupportedException>(() => a.SetValue("BackupDatabase", true));
			// Two fresh groups compare equal, so Equals looks at option values.
			Assert.True(a.Equals(b));
			// Setting UseSubSchemaNamePrefix changes UseSchemaNamePrefix, and the change makes the
			// groups unequal.
			a.SetValue("UseSubSchemaNamePrefix", false);
			Assert.False(a.UseSchemaNamePrefix);
			Assert.False(a.Equals(b));
		}
		/// <summary>
		/// Finds a descriptor by type name, creates options for the column with default settings,
		/// lets the caller adjust them and then builds the generator. Generate is called with null,
		/// once per value.
		/// </summary>
		private static object[] Values(string generator, DgColumn column, int count, Action<Devart.DbForge.DataGeneration.Options.GeneratorOptions> set = null)
		{
			var descriptor = GeneratorRegistry.All.First(d => d.Type.Name == generator);
			var options = GeneratorRegistry.CreateOptions(descriptor, column, new DgSettings());
			set?.Invoke(options);
			var instance = GeneratorRegistry.Create(descriptor, options);
			// ToArray draws every value before returning, so a generator failure surfaces inside
			// the caller, for example within Assert.Throws.
			return Enumerable.Range(0, count).Select(i => instance.Generate(null)).ToArray();
		}

		/// <summary>
		/// length defaults to 100 and the full definition is the text Parse reads, for example
		/// "varchar(5)".
		/// </summary>
		private static DgColumn Col(string name, string type, string columnType, long length = 100, bool autoIncrement = false) =>
			new DgColumn { Name = name, ColumnType = DgColumnType.Parse(type, columnType, length, null, null), IsAutoIncrement = autoIncrement };

		[Theory]
		[InlineData("tinyint", "tinyint", false, "-128", "127")]
		[InlineData("tinyint", "tinyint unsigned", false, "0", "255")]
		[InlineData("smallint", "smallint unsigned", false, "0", "65535")]
		[InlineData("mediumint", "mediumint", false, "-8388608", "8388607")]
		[InlineData("mediumint", "mediumint unsigned", false, "0", "16777215")]
		[InlineData("int", "int unsigned", false, "0", "2147483647")]
		[InlineData("int", "int", true, "1", "9999999")]
		[InlineData("bigint", "bigint unsigned", false, "0", "18446744073709551615")]
		[InlineData("year", "year", false, "1901", "2155")]
		public void IntegerColumnsGetTheirTypesRange(string type, string columnType, bool autoIncrement, string min, string max)
		{
			// The length is 0 because integer ranges come from the definition text, not from a
			// length.
			var column = Col("n", type, columnType, 0, autoIncrement);
			var descriptor = GeneratorRegistry.GetGenerators("t", column)[0];
			var options = GeneratorRegistry.CreateOptions(descriptor, column, new DgSettings());
			var range = (Devart.DbForge.DataGeneration.Options.IIntegerRange)options;
			// Bounds are compared as decimals because the bigint unsigned maximum,
			// 18446744073709551615, does not fit in a long. Auto-increment int gets 1..9999999
			// rather than the type's full range.
			Assert.Equal(new[] { decimal.Parse(min), decimal.Parse(max) }, new[] { range.Min, range.Max });
			var generator = GeneratorRegistry.Create(descriptor, options);
			// 200 draws per case must all lie within the reported range.
			Assert.All(Enumerable.Range(0, 200).Select(i => Convert.ToDecimal(generator.Generate(null))), v => Assert.InRange(v, range.Min, range.Max));
		}

		[Theory]
		[InlineData("MySqlVarcharGenerator", "varchar", 5)]
		[InlineData("MySqlLoremIpsumGenerator", "varchar", 7)]
		[InlineData("MySqlShuffledTextGenerator", "char", 6)]
		[InlineData("MySqlTwaddleGenerator", "varchar", 9)]
		[InlineData("MySqlXmlGenerator", "text", 65535)]
		[InlineData("MySqlStringUniqueidentifierGenerator", "char", 36)]
		[InlineData("MySqlTextFileGenerator", "varchar", 3)]
		[InlineData("MySqlBinaryGenerator", "varbinary", 4)]
		public void TextAndBinaryStayWithinTheColumnLength(string generator, string type, long length)
		{
			// Every case rewrites the same two-line file. Only the text file generator's options
			// receive it, through the pattern match below.
			var file = Path.Combine(Path.GetTempPath(), "dg_lines.txt");
			File.WriteAllLines(file, new[] { "alpha", "be" });
			var values = Values(generator, Col("c", type, type + "(" + length + ")", length), 50, o => { if (o is Devart.DbForge.DataGeneration.Options.TextFileGeneratorOptions f) f.FileName = file; });
			// With length 3, the five-letter line "alpha" is longer than the column, so each value
			// still has to come out 1 to 3 characters long. Binary values are measured in bytes,
			// text in characters.
			Assert.All(values, v => Assert.InRange(v is byte[] b ? b.Length : ((string)v).Length, 1, length));
			if (generator == "MySqlXmlGenerator")
				Assert.All(values, v => XDocument.Parse((string)v));
			if (generator == "MySqlVarcharGenerator")
			{
				// A MaxLength of 6 on a varchar(5) column must fail validation.
				var options = GeneratorRegistry.CreateOptions(GeneratorRegistry.All.First(d => d.Type.Name == generator), Col("c", type, "varchar(5)", 5), new DgSettings());
				((MySqlVarcharGeneratorOptions)options).MaxLength = 6;
				Assert.False(options.Validate(out _));
			}
		}

		[Theory]
		[InlineData("-838:59:59", "838:59:59", null)]
		[InlineData("00:00:00", "839:00:00", "ValidationValueOutOfRange")]
		[InlineData("10:00:00", "09:00:00", "ValidationMinGreaterThanMax")]
		public void TimeStaysInMySqlsRange(string min, string max, string error)
		{
			// The same setter is applied twice: to the options validated here, and to the fresh
			// options Values builds when the range is valid.
			Action<Devart.DbForge.DataGeneration.Options.GeneratorOptions> set = o => { ((MySqlTimeGeneratorOptions)o).MinValue = min; ((MySqlTimeGeneratorOptions)o).MaxValue = max; };
			var options = GeneratorRegistry.CreateOptions(GeneratorRegistry.All.First(d => d.Type.Name == "MySqlTimeGenerator"), Col("t", "time", "time"), new DgSettings());
			set(options);
			// Validation passes exactly when no error name is given. 839:00:00 lies just beyond
			// 838:59:59.
			Assert.Equal(error == null, options.Validate(out var result));
			// The error name is looked up as a static resource property by reflection. Only the
			// first 20 characters of that text are compared with the start of the message.
			if (error != null)
				Assert.StartsWith(typeof(DataGeneratorSR).GetProperty(error).GetValue(null).ToString().Substring(0, 20), result.Message);
			else
				Assert.All(Values("MySqlTimeGenerator", Col("t", "time", "time"), 100, set), v => Assert.InRange(Math.Abs(((TimeSpan)v).TotalHours), 0, 839));
		}

		[Theory]
		[InlineData("int", "int", @"[1-9]\d{,3}", @"^[1-9]\d{0,3}$")]
		[InlineData("bit", "bit(8)", "101", "^5$")]
		[InlineData("bool", "tinyint(1)", "(true|0)", "^0$|^1$")]
		[InlineData("date", "date", "20[0-2][0-9]-0[1-9]-1[0-9]", @"^'20\d\d-0\d-1\d 00:00:00'$")]
		[InlineData("time", "time", "-[1-8][0-3][0-9]:[0-5][0-9]:[0-5][0-9]", @"^'-\d{3}:\d\d:\d\d'$")]
		[InlineData("decimal", "decimal(6,2)", null, @"^\d{1,3}\.\d\d$")]
		[InlineData("blob", "blob", "[a-z]{5}", "^X'[0-9A-F]{10}'$")]
		[InlineData("uuid", "uuid", null, "^'[0-9a-f]{8}-([0-9a-f]{4}-){3}[0-9a-f]{12}'$")]
		[InlineData("enum", "enum('a','b')", null, "^'[ab]'$")]
		public void RegularExpressionValuesTakeTheColumnsType(string type, string columnType, string pattern, string literal)
		{
			// A null pattern leaves the generator's default expression in place. Each value is
			// judged by its SQL literal, which shows the type it was converted to.
			var values = Values("MySqlRegularExpressionGenerator", Col("r", type, columnType), 30, o => { if (pattern != null) ((MySqlRegularExpressionGeneratorOptions)o).Expression = pattern; });
			// For bit(8), the pattern "101" becomes the literal 5, its value in binary. For blob,
			// five letters become five bytes, written as ten hex digits.
			Assert.All(values, v => Assert.Matches(literal, DgPopulator.Literal(v, false)));
		}

		[Theory]
		[InlineData("Single")]
		[InlineData("Range")]
		[InlineData("Regex")]
		[InlineData("Nested")]
		public void WeightedListsHonourWeights(string kind)
		{
			// Range uses an int column so its values are numbers, and the other kinds use varchar.
			var values = Values("MySqlWeightedListGenerator" + kind + "Values", Col("v", kind == "Range" ? "int" : "varchar", "v"), 4000, o =>
			{
				if (o is MySqlWeightedListGeneratorSingleValuesOptions single)
					single.Items.AddRange(new[] { new WeightedListItem { Value = "a", Weight = 3 }, new WeightedListItem { Value = "b", Weight = 1 } });
				if (o is MySqlWeightedListGeneratorRangeValuesOptions range)
					range.Items.AddRange(new[] { new WeightedRangeItem { From = "1", To = "10", Weight = 3 }, new WeightedRangeItem { From = "100", To = "110", Weight = 1 } });
				if (o is MySqlWeightedListGeneratorRegexValuesOptions regex)
					regex.Items.AddRange(new[] { new WeightedRegexItem { Expression = "a[0-9]", Weight = 3 }, new WeightedRegexItem { Expression = "b[0-9]", Weight = 1 } });
				if (o is MySqlWeightedListGeneratorNestedValuesOptions nested)
					nested.Items.AddRange(new[] { new WeightedNestedItem { Weight = 3, Items = { new WeightedNestedItem { Value = "a" }, new WeightedNestedItem { Expression = "a[0-9]" } } }, new WeightedNestedItem { Value = "b" } });
			});
			// Weights of 3 and 1 give an expected share of 3/4 = 0.75 for the first item. Over
			// 4000 draws, one standard deviation is about 0.0068, so the 0.7 to 0.8 band is
			// roughly seven deviations wide. For ranges, "first item" means a value of at most 10.
			Assert.InRange(values.Count(v => v is string s ? s.StartsWith("a") : Convert.ToDecimal(v) <= 10) / 4000.0, 0.7, 0.8);
		}

		[Theory]
		[InlineData("tinyint", "tinyint unsigned", "SpinEdit", "7", "7")]
		[InlineData("bool", "tinyint(1)", "ComboBoxEdit", "True", "1")]
		[InlineData("date", "date", "DDateEdit", "2001-02-03", "'2001-02-03 00:00:00'")]
		[InlineData("time", "time", "TimeEdit", "12:34:56", "'12:34:56'")]
		public void ConstantHasTheTypedEditorAndFillsEveryRow(string type, string columnType, string editor, string value, string literal)
		{
			var column = Col("k", type, columnType);
			var descriptor = GeneratorRegistry.All.First(d => d.Type.Name == "MySqlConstantGenerator");
			var options = GeneratorRegistry.CreateOptions(descriptor, column, new DgSettings());
			// The view model is built from the options exactly as the generator's view would build
			// it.
			var viewModel = (Devart.DbForge.DataGeneration.Views.ConstantGeneratorViewModel)Activator.CreateInstance(descriptor.View.ViewModelType, options);
			var control = viewModel.GetUserDefinedConstantControl();
			// The editor control type follows the column type.
			Assert.Equal(editor, control.GetType().Name);
			if (control is DevExpress.XtraEditors.SpinEdit spin)
				Assert.Equal(new[] { 0m, 255m }, new[] { spin.Properties.MinValue, spin.Properties.MaxValue });
			// All five rows get the constant, written as a literal of the column type: "True"
			// becomes 1, and a date gains a midnight time.
			Assert.All(Values("MySqlConstantGenerator", column, 5, o => ((MySqlConstantGeneratorOptions)o).Value = value), v => Assert.Equal(literal, DgPopulator.Literal(v, false)));
			// A value that cannot be read as the column type throws FormatException, and the
			// message quotes the value.
			var error = Assert.Throws<FormatException>(() => Values("MySqlConstantGenerator", column, 1, o => ((MySqlConstantGeneratorOptions)o).Value = "x1"));
			Assert.Contains("x1", error.Message);
		}

		[Theory]
		[InlineData("enum", "enum('x','y','z')")]
		[InlineData("set", "set('x','y','z')")]
		public void EnumAndSetTakeTheColumnsMembers(string type, string columnType)
		{
			var column = Col("e", type, columnType);
			var descriptor = GeneratorRegistry.GetGenerators("t", column)[0];
			// Set values are comma-joined members, so each is split and checked as a subset.
			// RemoveEmptyEntries lets an empty set pass.
			Assert.All(Values(descriptor.Type.Name, column, 50), v => Assert.Subset(new System.Collections.Generic.HashSet<string> { "x", "y", "z" }, new System.Collections.Generic.HashSet<string>(((string)v).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))));
			var options = (MySqlEnumGeneratorOptions)GeneratorRegistry.CreateOptions(descriptor, column, new DgSettings());
			options.SelectedValues.Clear();
			// Clearing the selection is accepted for set but refused for enum.
			Assert.Equal(type == "set", options.Validate(out _));
		}

		[Theory]
		[InlineData("point", "POINT(1.5 2.5E-05)")]
		[InlineData("linestring", "LINESTRING(12.5 1.5, 34.25 2.5, 56.1 3.5, 78.2 4.5, 90.3 5.5)")]
		[InlineData("polygon", "POLYGON((10 10, 25.5 15.5, 45.5 12.5, 55.5 35.5, 55.5 55.5, 35.5 55.5, 15.5 55.5, 10 10))")]
		[InlineData("multipoint", "MULTIPOINT(1.5 2.5, 3 4.25)")]
		[InlineData("multilinestring", "MULTILINESTRING((12.5 1.5, 34.25 2.5, 56.1 3.5, 78.2 4.5, 90.3 5.5),(101.5 1.5, 302.5 2.5, 503.5 3.5, 704.5 4.5, 905.5 5.5))")]
		[InlineData("multipolygon", "MULTIPOLYGON(((10 10, 25.5 15.5, 45.5 12.5, 55.5 35.5, 55.5 55.5, 35.5 55.5, 15.5 55.5, 10 10)),((100 100, 125.5 115.5, 145.5 112.5, 155.5 135.5, 155.5 155.5, 135.5 155.5, 115.5 155.5, 100 100)))")]
		[InlineData("geometry", "LINESTRING(12.5 1.5, 34.25 2.5, 56.1 3.5, 78.2 4.5, 90.3 5.5)")]
		[InlineData("geometrycollection", "GEOMETRYCOLLECTION(POINT(1.5 2.5))")]
		public void GeometryGivesWkbThatRoundTripsThroughWkt(string type, string sample)
		{
			// The default pattern reads in .NET as it generates: a coordinate has digits around a decimal point.
			var expression = ((Devart.DbForge.DataGeneration.Options.RegularExpressionGeneratorOptions)GeneratorRegistry.CreateOptions(
				GeneratorRegistry.All.First(d => d.Type.Name == "MySqlGeometryRegularExpressionGenerator"), Col("g", type, type), new DgSettings())).Expression;
			// The default expression must match the sample text in .NET's engine.
			Assert.Matches("^(" + expression + ")$", sample);
			// It must fail once dots are replaced, so coordinates require a decimal point.
			Assert.DoesNotMatch("^(" + expression + ")$", sample.Replace('.', 'x'));
			// Both the regular-expression generator and the type's preselected generator are
			// sampled.
			var preselected = GeneratorRegistry.GetGenerators("t", Col("g", type, type))[0].Type.Name;
			foreach (var generator in new[] { "MySqlGeometryRegularExpressionGenerator", preselected })
				foreach (byte[] wkb in Values(generator, Col("g", type, type), 10))
				{
					var text = MySqlGeometryHelper.ToText(wkb);
					// The text must start with the column's type name, except that geometry
					// accepts any type name.
					Assert.Matches(type == "geometry" ? "^[A-Z]+\\(" : "^" + type.ToUpperInvariant() + "\\(", text);
					// Converting the text back must give the same bytes.
					Assert.Equal(wkb, MySqlGeometryHelper.FromText(text));
				}
		}

		[Theory]
		[InlineData(2, 10, null)]
		[InlineData(1, 10, "ValidationMinPointCannotBeLessThanMinAllowed")]
		[InlineData(2, 11, "ValidationMaxPointCannotBeMoreThanMaxAllowed")]
		[InlineData(6, 5, "ValidationMinPointLessOrEqualToMaxPoint")]
		public void GeometryCollectionViewOpensAndValidates(int min, int max, string error)
		{
			// The first suggested generator for a geometrycollection column supplies both the view
			// and the options.
			var descriptor = GeneratorRegistry.GetGenerators("t", Col("g", "geometrycollection", "geometrycollection"))[0];
			var options = (MySqlGeometryCollectionGeneratorOptions)GeneratorRegistry.CreateOptions(descriptor, Col("g", "geometrycollection", "geometrycollection"), new DgSettings());
			var view = (Devart.DbForge.DataGeneration.Interfaces.IGeneratorOptionsView)Activator.CreateInstance(descriptor.View.ViewType);
			// The view model wraps the same options object later validated. OnReady is called
			// after it is set, as a host would.
			view.ViewModel = (Devart.DbForge.DataGeneration.Views.GeneratorOptionsViewModel)Activator.CreateInstance(descriptor.View.ViewModelType, options);
			view.OnReady();
			// The options view shows six tab pages.
			Assert.Equal(6, ((System.Windows.Forms.Control)view).Controls[0].Controls.OfType<DevExpress.XtraTab.XtraTabControl>().Single().TabPages.Count);
			((Devart.DbForge.DataGeneration.MySql.Views.MySqlGeometryCollectionGeneratorOptionsViewModel)view.ViewModel).MinSpatialObjectsCount = min;
			((Devart.DbForge.DataGeneration.MySql.Views.MySqlGeometryCollectionGeneratorOptionsViewModel)view.ViewModel).MaxSpatialObjectsCount = max;
			// The counts set on the view model must reach the options, because Validate reads the
			// options. The allowed range is 2 to 10.
			Assert.Equal(error == null, options.Validate(out var result));
			if (error != null)
				Assert.Equal(string.Format(typeof(MySqlDataGeneratorSR).GetProperty(error).GetValue(null).ToString(), min == 1 ? 2 : 10), result.Message);
			else
				Assert.All(Values(descriptor.Type.Name, Col("g", "geometrycollection", "geometrycollection"), 20), v => Assert.InRange(BitConverter.ToInt32((byte[])v, 5), 2, 10));
		}

		[Theory]
		[InlineData("MySqlISBNGenerator")]
		[InlineData("MySqlISBN13Generator")]
		[InlineData("MySqlISMNGenerator")]
		[InlineData("MySqlISMN13Generator")]
		[InlineData("MySqlISSNGenerator")]
		[InlineData("MySqlISSN13Generator")]
		[InlineData("MySqlNHSGenerator")]
		[InlineData("MySqlSEDOLGenerator")]
		[InlineData("MySqlUPCGenerator")]
		[InlineData("MySqlCreditCardGenerator")]
		[InlineData("MySqlCreditCardTypeGenerator")]
		[InlineData("MySqlPasswordGenerator")]
		[InlineData("MySqlPostTrackingNumberGenerator")]
		[InlineData("MySqlAbaRtnGenerator")]
		[InlineData("MySqlVINGenerator")]
		[InlineData("MySqlBirthDateGenerator")]
		[InlineData("MySqlImageGenerator")]
		[InlineData("MySqlIP4AddressGenerator")]
		public void DomainGeneratorsGiveValidValues(string generator)
		{
			// D reads a digit, with 'X' counting as 10. Weighted multiplies each digit by a weight
			// chosen by its position and sums the results.
			int D(char c) => c == 'X' ? 10 : c - '0';
			int Weighted(string s, Func<int, int> weight) => s.Select((c, i) => D(c) * weight(i)).Sum();
			// Ean alternates weights 1 and 3 from the left and needs a multiple of 10.
			bool Ean(string s) => Weighted(s, i => i % 2 == 0 ? 1 : 3) % 10 == 0;
			// Luhn doubles every second digit from the right and subtracts 9 from results over 9.
			// For example, 7 becomes 14, then 5, and the total must end in 0.
			bool Luhn(string s) => s.Reverse().Select((c, i) => { var d = (c - '0') * (i % 2 == 1 ? 2 : 1); return d > 9 ? d - 9 : d; }).Sum() % 10 == 0;
			// Checks the VIN check function on a fixed sample before sampling generated values.
			Assert.Equal('X', Devart.DbForge.DataGeneration.Generators.VINGenerator.Check("1M8GDM9AXKP042788"));
			// Birth dates need a date column and images a blob column. Every other generator
			// writes into varchar.
			var type = generator.Contains("BirthDate") ? "date" : generator.Contains("Image") ? "blob" : "varchar";
			Assert.All(Values(generator, Col("c", type, type), 30), v =>
			{
				var s = v as string;
				// The generator name, stripped of its prefix and suffix, picks the rule for each
				// value.
				var valid = generator.Replace("MySql", "").Replace("Generator", "") switch
				{
					"ISBN" => Weighted(s, i => 10 - i) % 11 == 0 && s.Length == 10,
					"ISBN13" => Ean(s) && (s.StartsWith("978") || s.StartsWith("979")),
					"ISMN" => s[0] == 'M' && Ean("9790" + s.Substring(1)) && s.Length == 10,
					"ISMN13" => Ean(s) && s.StartsWith("9790"),
					"ISSN" => Weighted(s.Replace("-", ""), i => 8 - i) % 11 == 0 && s[4] == '-',
					"ISSN13" => Ean(s) && s.StartsWith("977"),
					"NHS" => Weighted(s, i => i < 9 ? 10 - i : 1) % 11 == 0 && s.Length == 10,
					"SEDOL" => s.Select((c, i) => (char.IsDigit(c) ? c - '0' : c - 'A' + 10) * new[] { 1, 3, 1, 7, 3, 9, 1 }[i]).Sum() % 10 == 0 && !s.Any("AEIOU".Contains),
					"UPC" => Ean("0" + s) && s.Length == 12,
					"CreditCard" => Luhn(s) && s.Length >= 15,
					"CreditCardType" => new[] { "Visa", "MasterCard", "American Express" }.Contains(s) || s.Length > 2,
					"Password" => s.Length >= 8,
					"PostTrackingNumber" => System.Text.RegularExpressions.Regex.IsMatch(s, "^[A-Z]{2}\\d{9}[A-Z]{2}$") && ((11 - Weighted(s.Substring(2, 8), i => new[] { 8, 6, 4, 2, 3, 5, 9, 7 }[i]) % 11) switch { 10 => 0, 11 => 5, var c => c }) == s[10] - '0',
					"AbaRtn" => Weighted(s, i => new[] { 3, 7, 1 }[i % 3]) % 10 == 0 && s.Length == 9,
					"VIN" => s.Length == 17 && s[8] == Devart.DbForge.DataGeneration.Generators.VINGenerator.Check(s) && !s.Any("IOQ".Contains),
					"BirthDate" => (DateTime)v > DateTime.Today.AddYears(-81) && (DateTime)v < DateTime.Today.AddYears(-17),
					"Image" => ((byte[])v).Take(4).SequenceEqual(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }),
					_ => System.Net.IPAddress.TryParse(s, out _) && s.Split('.').Length == 4
				};
				// The failing value is added to the message so a broken case shows what was
				// produced.
				Assert.True(valid, generator + ": " + v);
			});
		}

		[Fact]
		public void SpatialTimeAndPythonColumnsPopulate()
		{
			// dg_test2 has its own table, so this test leaves dg_test untouched.
			Sql(null, "DROP DATABASE IF EXISTS dg_test2; CREATE DATABASE dg_test2");
			Sql("dg_test2", "CREATE TABLE shapes (p POINT, pg POLYGON, mp MULTIPOINT, t TIME, n INT, gc GEOMETRYCOLLECTION, ls LINESTRING)");
			// This document gets a container with no module registration before binding.
			var document = new DataGenDocument(new DocumentData(), new IocContainer());
			document.Bind(Connection, "dg_test2");
			var n = Column(document, "n");
			// Replaces the chosen generator on n with a Python script.
			DgSchemaReader.SetGenerator(n, GeneratorRegistry.All.First(d => d.Type.Name == "MySqlPythonGenerator"), new DgSettings());
			((MySqlPythonGeneratorOptions)n.GeneratorOptions).Script = "row_index * 2";
			document.Model.Tables[0].RowsCount = 20;
			// Rows are executed against the server and then counted per column below.
			document.Populate(new DataSyncOptionGroup { SynchronizeType = Devart.DbForge.DataGeneration.SynchronizeType.Execute }, null);
			using (var session = Connection.OpenSession("dg_test2"))
			using (var command = session.CreateCommand())
			{
				// Each SUM counts the rows meeting a condition, so a full column shows up as 20.
				command.CommandText = "SELECT COUNT(*), SUM(ST_GeometryType(pg) = 'POLYGON'), SUM(ST_GeometryType(mp) = 'MULTIPOINT'), SUM(p IS NOT NULL), MAX(n), SUM(t IS NOT NULL), SUM(ST_NumGeometries(gc) BETWEEN 2 AND 10), SUM(ST_GeometryType(ls) = 'LINESTRING') FROM shapes";
				using (var reader = command.ExecuteReader())
				{
					Assert.True(reader.Read());
					// MAX(n) is 38: with 20 rows and row_index starting at 0, the last row gives
					// 19 × 2. Geometry collections must hold 2 to 10 objects in every row.
					Assert.Equal(new long[] { 20, 20, 20, 20, 38, 20, 20, 20 }, Enumerable.Range(0, 8).Select(i => Convert.ToInt64(reader.GetValue(i))).ToArray());
				}
			}
		}

		[Fact]
		public void ColumnsTakeValuesFromAnotherTableAndFromAQuery()
		{
			var document = NewDocument();
			// Builds a source database with three words, for the table and query generators to
			// read.
			Sql(null, "DROP DATABASE IF EXISTS dg_src; CREATE DATABASE dg_src; CREATE TABLE dg_src.words (word VARCHAR(20)); INSERT INTO dg_src.words VALUES ('alpha'), ('beta'), ('gamma')");
			// The repository wrapper must list words among dg_src's tables.
			Assert.Contains("words", new MySqlDgObjectRepositoryWrapper(new DgObjectRepository(Connection, "dg_src")).GetModels(DbObjectType.Table).Select(m => m.Name));
			// Switching the generator replaces the column's options, so they are read back and set
			// after the switch.
			DgSchemaReader.SetGenerator(Column(document, "name"), GeneratorRegistry.All.First(d => d.Type.Name == "MySqlTableValuesGenerator"), new DgSettings());
			var table = (MySqlDatabaseTableValuesGeneratorOptions)Column(document, "name").GeneratorOptions;
			table.Database = "dg_src";
			table.Table = "words";
			table.ColumnName = "word";
			// The query excludes beta, so isbn may only receive alpha or gamma. Both fit the
			// column's 13 characters.
			DgSchemaReader.SetGenerator(Column(document, "isbn"), GeneratorRegistry.All.First(d => d.Type.Name == "MySqlQueryValuesGenerator"), new DgSettings());
			((Devart.DbForge.DataGeneration.Options.QueryValuesGeneratorOptions)Column(document, "isbn").GeneratorOptions).Query = "SELECT word FROM dg_src.words WHERE word <> 'beta'";
			document.Model.Tables[0].RowsCount = 30;
			document.Populate(new DataSyncOptionGroup { SynchronizeType = Devart.DbForge.DataGeneration.SynchronizeType.Execute }, null);
			// Preview draws from the same source table as the populated rows.
			Assert.All(DataGenDocument.Preview(Column(document, "name"), 10), v => Assert.Contains(v, new[] { "alpha", "beta", "gamma" }));
			using (var session = Connection.OpenSession("dg_test"))
			using (var command = session.CreateCommand())
			{
				command.CommandText = "SELECT COUNT(*), SUM(name IN ('alpha', 'beta', 'gamma')), SUM(isbn IN ('alpha', 'gamma')) FROM people";
				using (var reader = command.ExecuteReader())
				{
					Assert.True(reader.Read());
					// All 30 rows must come from the source words, and isbn must never receive the
					// excluded beta.
					Assert.Equal(new long[] { 30, 30, 30 }, Enumerable.Range(0, 3).Select(i => Convert.ToInt64(reader.GetValue(i))).ToArray());
				}
			}
		}
	}
}
