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

			document.Populate(new DataSyncOptionGroup { SynchronizeType = SynchronizeType.Execute, UseCommitMode = true, CommitPageLength = 7 }, null);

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
			document.Populate(new DataSyncOptionGroup { SynchronizeType = SynchronizeType.SaveToFile, DisableForeignKeys = true }, file);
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
			Assert.True(a.IsOptionSupported("BackupDatabase"));
			Assert.False((bool)a.GetValue("BackupDatabase"));
			Assert.Throws<NotSupportedException>(() => a.SetValue("BackupDatabase", true));
			Assert.True(a.Equals(b));
			a.SetValue("UseSubSchemaNamePrefix", false);
			Assert.False(a.UseSchemaNamePrefix);
			Assert.False(a.Equals(b));
		}
	}
}
