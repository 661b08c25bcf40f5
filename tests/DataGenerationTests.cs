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
		private static readonly MySqlDataConnection Connection = new MySqlDataConnection { Name = "local", Host = "127.0.0.1", Port = 3306, User = "datagen", Password = "datagen" };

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
			Sql(null, "DROP DATABASE IF EXISTS dg_test; CREATE DATABASE dg_test");
			Sql("dg_test", "CREATE TABLE people (id INT AUTO_INCREMENT PRIMARY KEY, age TINYINT UNSIGNED NOT NULL, score SMALLINT, name VARCHAR(20), isbn VARCHAR(13), tags SET('a','b','c'))");
			var container = new IocContainer();
			new IocModuleRegistration().Register(container);
			var document = new DataGenDocument(new DocumentData(), container);
			document.Bind(Connection, "dg_test");
			return document;
		}

		private static DgColumnModel Column(DataGenDocument document, string name) => document.Model.Tables[0].Columns.First(c => c.Name == name);

		[Fact]
		public void NewDocumentChoosesGeneratorsAndPopulatesTheDatabase()
		{
			var document = NewDocument();
			Assert.Equal("MySqlUnsignedTinyIntegerGenerator", GeneratorRegistry.Find(Column(document, "age").GeneratorId).Type.Name);
			Assert.Equal("MySqlVarcharGenerator", GeneratorRegistry.Find(Column(document, "name").GeneratorId).Type.Name);
			Assert.False(Column(document, "id").Checked);
			var age = (MySqlTinyIntegerGeneratorOptions)Column(document, "age").GeneratorOptions;
			age.MinValue = 200;
			document.Model.Tables[0].RowsCount = 50;
			Assert.Equal(10, DataGenDocument.Preview(Column(document, "age"), 10).Count(v => int.Parse(v) >= 200));

			document.Populate(new DataSyncOptionGroup { SynchronizeType = Devart.DbForge.DataGeneration.SynchronizeType.Execute, UseCommitMode = true, CommitPageLength = 7 }, null);

			using (var session = Connection.OpenSession("dg_test"))
			using (var command = session.CreateCommand())
			{
				command.CommandText = "SELECT COUNT(*), MIN(age), MAX(age), MAX(CHAR_LENGTH(name)) FROM people";
				using (var reader = command.ExecuteReader())
				{
					Assert.True(reader.Read());
					Assert.Equal(50L, Convert.ToInt64(reader.GetValue(0)));
					Assert.True(Convert.ToInt32(reader.GetValue(1)) >= 200 && Convert.ToInt32(reader.GetValue(2)) <= 255);
					Assert.True(Convert.ToInt32(reader.GetValue(3)) <= 20);
				}
			}
		}

		[Fact]
		public void ScriptToFileHoldsLiteralInserts()
		{
			var document = NewDocument();
			document.Model.Tables[0].RowsCount = 5;
			var file = Path.Combine(Path.GetTempPath(), "dg_test_script.sql");
			document.Populate(new DataSyncOptionGroup { SynchronizeType = Devart.DbForge.DataGeneration.SynchronizeType.SaveToFile, DisableForeignKeys = true }, file);
			var script = File.ReadAllText(file);
			Assert.Contains("USE `dg_test`;", script);
			Assert.Contains("SET FOREIGN_KEY_CHECKS = 0;", script);
			Assert.Equal(5, script.Split('\n').Count(l => l.StartsWith("INSERT INTO `people`")));
		}

		[Fact]
		public void SavedDocumentReopensWithItsGeneratorsAndOptions()
		{
			var document = NewDocument();
			((MySqlVarcharGeneratorOptions)Column(document, "name").GeneratorOptions).MaxLength = 7;
			var file = Path.Combine(Path.GetTempPath(), "dg_test.dgen");
			document.Save(file);
			Assert.Contains("xsi:type=\"MySqlVarcharGeneratorOptions\"", File.ReadAllText(file));

			var container = new IocContainer();
			new IocModuleRegistration().Register(container);
			var reopened = new DataGenDocument(new DocumentData(), container);
			reopened.Load(file);
			Assert.Equal(Column(document, "age").GeneratorId, Column(reopened, "age").GeneratorId);
			Assert.Equal(7, ((MySqlVarcharGeneratorOptions)Column(reopened, "name").GeneratorOptions).MaxLength);
		}

		[Fact]
		public void OldDocumentIsConvertedAndCurrentOneLeftAlone()
		{
			var container = new IocContainer();
			new IocModuleRegistration().Register(container);
			var converter = container.Resolve<DgDocumentConverter>();
			var old = XDocument.Parse("<DocSerializeModel xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"><GeneratorOptions xsi:type=\"TimeGeneratorOptions\" /></DocSerializeModel>");
			Assert.True(converter.NeedConvert(old));
			converter.Convert(old);
			Assert.Equal("MySqlTimeGeneratorOptions", (string)old.Root.Elements().First().Attribute(XName.Get("type", "http://www.w3.org/2001/XMLSchema-instance")));
			Assert.False(converter.NeedConvert(old));
		}

		[Fact]
		public void GeneratorChoiceFollowsTypeKeyPatternAndPriority()
		{
			var set = new DgColumn { Name = "tags", ColumnType = DgColumnType.Parse("set", "set('a','b')", null, null, null) };
			Assert.Equal("MySqlSetGenerator", GeneratorRegistry.GetGenerators("t", set)[0].Type.Name);
			var isbn = new DgColumn { Name = "isbn", ColumnType = DgColumnType.Parse("varchar", "varchar(13)", 13, null, null) };
			var generators = GeneratorRegistry.GetGenerators("t", isbn);
			Assert.Contains(generators, g => g.Type.Name == "MySqlVarcharGenerator");
			Assert.True(generators[0].Type.Name.StartsWith("MySqlISBN"));
			var name = new DgColumn { Name = "name", ColumnType = DgColumnType.Parse("varchar", "varchar(13)", 13, null, null) };
			Assert.DoesNotContain(GeneratorRegistry.GetGenerators("t", name), g => g.Type.Name.StartsWith("MySqlISBN"));
			Assert.Empty(GeneratorRegistry.GetGenerators("t", new DgColumn { Name = "x", ColumnType = new DgColumnType { Name = "NOSUCHTYPE" } }));
		}

		[Fact]
		public void MinGreaterThanMaxIsRefusedAndBlocksPopulate()
		{
			var document = NewDocument();
			var age = (MySqlTinyIntegerGeneratorOptions)Column(document, "age").GeneratorOptions;
			age.MinValue = 100;
			age.MaxValue = 10;
			Assert.False(age.Validate(out var error));
			Assert.Equal(DataGeneratorSR.ValidationMinGreaterThanMax, error.Message);
			Assert.Throws<InvalidOperationException>(() => document.Populate(new DataSyncOptionGroup(), null));
		}

		[Fact]
		public void SyncOptionsReadWriteAndCompare()
		{
			var a = new DataSyncOptionGroup();
			var b = new DataSyncOptionGroup();
			Assert.Equal(200, a.GetValue("CommitPageLength"));
			Assert.True(a.IsOptionSupported("DropDefaultConstraints"));
			Assert.False(a.IsOptionSupported("BackupDatabase"));
			Assert.False((bool)a.GetValue("BackupDatabase"));
			Assert.Throws<NotSupportedException>(() => a.SetValue("BackupDatabase", true));
			Assert.True(a.Equals(b));
			a.SetValue("UseSubSchemaNamePrefix", false);
			Assert.False(a.UseSchemaNamePrefix);
			Assert.False(a.Equals(b));
		}
		private static object[] Values(string generator, DgColumn column, int count, Action<Devart.DbForge.DataGeneration.Options.GeneratorOptions> set = null)
		{
			var descriptor = GeneratorRegistry.All.First(d => d.Type.Name == generator);
			var options = GeneratorRegistry.CreateOptions(descriptor, column, new DgSettings());
			set?.Invoke(options);
			var instance = GeneratorRegistry.Create(descriptor, options);
			return Enumerable.Range(0, count).Select(i => instance.Generate(null)).ToArray();
		}

		private static DgColumn Col(string name, string type, string columnType) => new DgColumn { Name = name, ColumnType = DgColumnType.Parse(type, columnType, 100, null, null) };

		[Fact]
		public void CheckDigitGeneratorsGiveValidNumbers()
		{
			bool Ean(string s) => s.Select((c, i) => (c - '0') * (i % 2 == 0 ? 1 : 3)).Sum() % 10 == 0;
			bool Luhn(string s) => s.Reverse().Select((c, i) => { var d = (c - '0') * (i % 2 == 1 ? 2 : 1); return d > 9 ? d - 9 : d; }).Sum() % 10 == 0;
			Assert.All(Values("MySqlISBN13Generator", Col("isbn", "varchar", "varchar(20)"), 20), v => Assert.True(Ean((string)v) && ((string)v).Length == 13));
			Assert.All(Values("MySqlUPCGenerator", Col("upc", "varchar", "varchar(20)"), 20), v => Assert.True(Ean("0" + (string)v)));
			Assert.All(Values("MySqlCreditCardGenerator", Col("card", "varchar", "varchar(20)"), 20), v => Assert.True(Luhn((string)v)));
		}

		[Fact]
		public void GeometryPatternsGiveWkbThatRoundTripsThroughWkt()
		{
			foreach (var type in new[] { "point", "polygon", "multipoint" })
				foreach (byte[] wkb in Values("MySqlGeometryRegularExpressionGenerator", Col("g", type, type), 10))
				{
					var text = MySqlGeometryHelper.ToText(wkb);
					Assert.StartsWith(type.ToUpperInvariant() + "(", text);
					Assert.Equal(wkb, MySqlGeometryHelper.FromText(text));
				}
		}

		[Fact]
		public void WeightedListHonoursWeights()
		{
			var values = Values("MySqlWeightedListGeneratorSingleValues", Col("v", "varchar", "varchar(10)"), 4000, o =>
				((MySqlWeightedListGeneratorSingleValuesOptions)o).Items.AddRange(new[] { new WeightedListItem { Value = "a", Weight = 3 }, new WeightedListItem { Value = "b", Weight = 1 } }));
			var share = values.Count(v => (string)v == "a") / 4000.0;
			Assert.InRange(share, 0.7, 0.8);
		}
		[Fact]
		public void SpatialTimeAndPythonColumnsPopulate()
		{
			Sql(null, "DROP DATABASE IF EXISTS dg_test2; CREATE DATABASE dg_test2");
			Sql("dg_test2", "CREATE TABLE shapes (p POINT, pg POLYGON, mp MULTIPOINT, t TIME, n INT)");
			var document = new DataGenDocument(new DocumentData(), new IocContainer());
			document.Bind(Connection, "dg_test2");
			var n = Column(document, "n");
			DgSchemaReader.SetGenerator(n, GeneratorRegistry.All.First(d => d.Type.Name == "MySqlPythonGenerator"), new DgSettings());
			((MySqlPythonGeneratorOptions)n.GeneratorOptions).Script = "row_index * 2";
			document.Model.Tables[0].RowsCount = 20;
			document.Populate(new DataSyncOptionGroup { SynchronizeType = Devart.DbForge.DataGeneration.SynchronizeType.Execute }, null);
			using (var session = Connection.OpenSession("dg_test2"))
			using (var command = session.CreateCommand())
			{
				command.CommandText = "SELECT COUNT(*), SUM(ST_GeometryType(pg) = 'POLYGON'), SUM(ST_GeometryType(mp) = 'MULTIPOINT'), SUM(p IS NOT NULL), MAX(n), SUM(t IS NOT NULL) FROM shapes";
				using (var reader = command.ExecuteReader())
				{
					Assert.True(reader.Read());
					Assert.Equal(new long[] { 20, 20, 20, 20, 38, 20 }, Enumerable.Range(0, 6).Select(i => Convert.ToInt64(reader.GetValue(i))).ToArray());
				}
			}
		}

		[Fact]
		public void ColumnsTakeValuesFromAnotherTableAndFromAQuery()
		{
			var document = NewDocument();
			Sql(null, "DROP DATABASE IF EXISTS dg_src; CREATE DATABASE dg_src; CREATE TABLE dg_src.words (word VARCHAR(20)); INSERT INTO dg_src.words VALUES ('alpha'), ('beta'), ('gamma')");
			Assert.Contains("words", new MySqlDgObjectRepositoryWrapper(new DgObjectRepository(Connection, "dg_src")).GetModels(DbObjectType.Table).Select(m => m.Name));
			DgSchemaReader.SetGenerator(Column(document, "name"), GeneratorRegistry.All.First(d => d.Type.Name == "MySqlTableValuesGenerator"), new DgSettings());
			var table = (MySqlDatabaseTableValuesGeneratorOptions)Column(document, "name").GeneratorOptions;
			table.Database = "dg_src";
			table.Table = "words";
			table.ColumnName = "word";
			DgSchemaReader.SetGenerator(Column(document, "isbn"), GeneratorRegistry.All.First(d => d.Type.Name == "MySqlQueryValuesGenerator"), new DgSettings());
			((Devart.DbForge.DataGeneration.Options.QueryValuesGeneratorOptions)Column(document, "isbn").GeneratorOptions).Query = "SELECT word FROM dg_src.words WHERE word <> 'beta'";
			document.Model.Tables[0].RowsCount = 30;
			document.Populate(new DataSyncOptionGroup { SynchronizeType = Devart.DbForge.DataGeneration.SynchronizeType.Execute }, null);
			Assert.All(DataGenDocument.Preview(Column(document, "name"), 10), v => Assert.Contains(v, new[] { "alpha", "beta", "gamma" }));
			using (var session = Connection.OpenSession("dg_test"))
			using (var command = session.CreateCommand())
			{
				command.CommandText = "SELECT COUNT(*), SUM(name IN ('alpha', 'beta', 'gamma')), SUM(isbn IN ('alpha', 'gamma')) FROM people";
				using (var reader = command.ExecuteReader())
				{
					Assert.True(reader.Read());
					Assert.Equal(new long[] { 30, 30, 30 }, Enumerable.Range(0, 3).Select(i => Convert.ToInt64(reader.GetValue(i))).ToArray());
				}
			}
		}
	}
}
