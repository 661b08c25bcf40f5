/*
 * Tests the MySQL schema and data comparison on a live server and on their own rules.
 * ComparedSchemas creates two throwaway databases with known differences on the server named by
 * DATAGEN_MYSQL or a local default, and drops them on Dispose. The job tests drive the comparison
 * wizards through their source/target page, check the status of each compared object, then save,
 * reopen and synchronize the documents. The command-line tests check the argument files and
 * command-line editor text the wizards produce. The rule tests cover version parsing, status
 * classification, object mapping, ALTER TABLE generation, grid formatting and wizard properties,
 * and need no database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Devart.DbForge;
using Devart.DbForge.Common.MySql;
using Devart.DbForge.Common.MySql.Constants;
using Devart.DbForge.Compare;
using Devart.DbForge.Compare.Wizards;
using Devart.DbForge.Controls;
using Devart.DbForge.MySql;
using Devart.Shell;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Answers every question with yes, keeps each error text in the order shown and drops plain
	/// messages, so a test that registers it as the IMessageService can assert on the exact error
	/// the code raised.
	/// </summary>
	internal class RecordingMessages : IMessageService
	{
		public readonly List<string> Errors = new List<string>();
		public bool AskQuestion(IWin32Window owner, string text) => true;
		public void ShowError(IWin32Window owner, string text) => Errors.Add(text);
		public void ShowMessage(IWin32Window owner, string text) { }
	}

	/// <summary>
	/// Two databases on the local server that differ in a table's columns and index, a view, a
	/// procedure and a table only the target has.
	/// </summary>
	internal sealed class ComparedSchemas : IDisposable
	{
		public readonly MySqlDataConnection Connection = MySqlDataConnection.FromConnectionString("local",
			Environment.GetEnvironmentVariable("DATAGEN_MYSQL") ?? "Server=127.0.0.1;Port=3306;User Id=datagen;Password=datagen");
		/// <summary>
		/// Each instance takes six hex digits of a new GUID per name, such as cmps_ followed by six
		/// digits, so tests running at once or one after another use separate databases.
		/// </summary>
		public readonly string Source = "cmps_" + Guid.NewGuid().ToString("N").Substring(0, 6), Target = "cmpt_" + Guid.NewGuid().ToString("N").Substring(0, 6);

		/// <summary>
		/// The pairs differ by design: t1 has a longer name column, age instead of extra and
		/// another index; t2 has the same structure but rows 2 ('y' against 'z'), 3 (source only)
		/// and 4 (target only) differ; v1 selects fewer columns in the target; p1 exists only in
		/// the source and t3 only in the target.
		/// </summary>
		public ComparedSchemas()
		{
			// No database is named here because neither exists until this script has run.
			Run(null, "CREATE DATABASE " + Source + ";\nCREATE DATABASE " + Target);
			// The procedure body holds a semicolon, so the script changes the delimiter around it
			// and relies on ExecuteScript honouring those DELIMITER lines.
			Run(Source, "CREATE TABLE t1 (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(20), age INT, KEY ix_name (name));\nCREATE TABLE t2 (id INT PRIMARY KEY, v VARCHAR(5));\n"
				+ "CREATE VIEW v1 AS SELECT id, name FROM t1;\nDELIMITER $$\nCREATE PROCEDURE p1() BEGIN SELECT 1; END$$\nDELIMITER ;\nINSERT INTO t1 (name, age) VALUES ('a', 1);\nINSERT INTO t2 VALUES (1, 'x'), (2, 'y'), (3, NULL)");
			Run(Target, "CREATE TABLE t1 (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(10), extra INT, KEY ix_other (extra));\nCREATE TABLE t2 (id INT PRIMARY KEY, v VARCHAR(5));\n"
				+ "CREATE VIEW v1 AS SELECT id FROM t1;\nCREATE TABLE t3 (a INT);\nINSERT INTO t2 VALUES (1, 'x'), (2, 'z'), (4, 'w')");
		}

		/// <summary>
		/// Asserting on the reported error makes a failed setup statement fail the test at once
		/// instead of surfacing later as a wrong comparison result.
		/// </summary>
		public void Run(string database, string script) => Assert.Null(MySqlProviderModule.ExecuteScript(Connection, database, script).Error);

		/// <summary>
		/// A database destination on the shared connection, pointed at one schema, serves as either
		/// side of any wizard here.
		/// </summary>
		public Destination Side(string schema)
		{
			var destination = new Destination(StorageTypes.Database);
			destination.SetProperty(DestinationProperty.Connection, Connection);
			destination.SetProperty(DestinationProperty.SchemaName, schema);
			return destination;
		}

		/// <summary>
		/// The data comparison wizard, finished on the source and the target.
		/// </summary>
		public DataComparisonWizard CompareData()
		{
			// Start shows the connections page first, so its cast succeeds, and the two sides must
			// be set on it before Finish runs the comparison.
			var wizard = ServiceManager.GetContainer(Constants.MySqlProviderId).Resolve<DataComparisonWizard>();
			wizard.Start();
			var page = (DataComparisonConnectionsPage)wizard.CurrentPage;
			page.SourceTargetControl.SourceDestination = Side(Source);
			page.SourceTargetControl.TargetDestination = Side(Target);
			Assert.True(wizard.Finish());
			return wizard;
		}

		/// <summary>
		/// The drops use IF EXISTS and their result is not asserted, so cleanup after a half-built
		/// setup does not throw out of Dispose.
		/// </summary>
		public void Dispose() => MySqlProviderModule.ExecuteScript(Connection, null, "DROP DATABASE IF EXISTS " + Source + ";\nDROP DATABASE IF EXISTS " + Target);
	}

	public class CompareJobTests
	{
		private static IIocContainer Container => ServiceManager.GetContainer(Constants.MySqlProviderId);

		/// <summary>
		/// The comparison is handed in as the Comparison property before Start, and the
		/// destinations go on the page that Start shows; callers then call Finish or Next
		/// themselves.
		/// </summary>
		private static SchemaComparisonWizard NewWizard(IDestination source, IDestination target)
		{
			var wizard = Container.Resolve<SchemaComparisonWizard>();
			wizard.SetProperty("Comparison", Container.Resolve<ISchemaComparison>());
			wizard.Start();
			var page = (SchemaComparisonSourceTargetPage)wizard.CurrentPage;
			page.SourceTargetControl.SourceDestination = source;
			page.SourceTargetControl.TargetDestination = target;
			return wizard;
		}

		/// <summary>
		/// Keys read like "TABLE t1"; ToDictionary throws on a repeated key, so two results with
		/// the same type and name fail the calling test.
		/// </summary>
		private static Dictionary<string, ComparisonStatus> Statuses(SchemaComparisonDocument document) =>
			document.SchemaComparison.Result.ComparisonObjects.OfType<SchemaComparisonObject>().ToDictionary(o => o.ObjectType + " " + o.Name, o => o.Status);

		[Fact]
		public void NewSchemaComparisonListsEachObjectSavesReopensAndSynchronizesTheTarget()
		{
			using (var schemas = new ComparedSchemas())
			using (var shell = new StartedShell())
			{
				Assert.NotNull(ServiceManager.Commands.GetCommand("NewSchemaComparison", "MySqlDatabaseCompare"));
				// The local connection is registered in the connections options before the
				// document is saved and reopened below.
				MySqlConnectionsOptionGroup.Current.GetConnections().Add(schemas.Connection);
				var wizard = NewWizard(schemas.Side(schemas.Source), schemas.Side(schemas.Target));
				Assert.True(wizard.Finish());
				var document = (SchemaComparisonDocument)wizard.Document;
				Assert.Null(document.LastError);
				// t2 counts as Equal although its rows differ, because the schema comparison looks
				// at definitions only.
				var expected = new Dictionary<string, ComparisonStatus>
				{
					["TABLE t1"] = ComparisonStatus.Different, ["TABLE t2"] = ComparisonStatus.Equal, ["VIEW v1"] = ComparisonStatus.Different,
					["PROCEDURE p1"] = ComparisonStatus.OnlyInSource, ["TABLE t3"] = ComparisonStatus.OnlyInTarget
				};
				Assert.Equal(expected.OrderBy(p => p.Key), Statuses(document).OrderBy(p => p.Key));
				// The age column exists only in the source t1, so finding it in Source.Ddl shows
				// the sides were not swapped.
				Assert.Contains("`age`", document.SchemaComparison.Result.ComparisonObjects.OfType<SchemaComparisonObject>().Single(o => o.Name == "t1").Source.Ddl);

				var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".scomp");
				// IgnoreCase is changed before saving so that the reopened document can show that
				// options survive the file.
				document.Comparison.Options.SetValue("IgnoreCase", true);
				document.Save(file);
				var reopened = (SchemaComparisonDocument)ServiceManager.Documents.OpenDocument(file);
				Assert.NotSame(document, reopened);
				Assert.Null(reopened.LastError);
				Assert.Equal(schemas.Target, reopened.Comparison.TargetProvider.SchemaName);
				Assert.True(reopened.Comparison.Options.GetValue<bool>("IgnoreCase"));
				Assert.Equal(schemas.Target, ((ISchemaMappingProvider)reopened.Comparison).SchemaMapping.MappingData.SchemasMap[schemas.Source][0].TargetSchema);
				Assert.Equal(expected.OrderBy(p => p.Key), Statuses(reopened).OrderBy(p => p.Key));

				// After executing the script against the target, p1 is created there, t1 and v1
				// are altered and t3 is dropped, so the five objects become four, each Equal.
				reopened.Comparison.Options.SetValue("SynchronizeType", SynchronizeType.Execute);
				reopened.GetSynchronization().Synchronize();
				reopened.StartComparison(true);
				Assert.Null(reopened.LastError);
				Assert.All(Statuses(reopened).Values, s => Assert.Equal(ComparisonStatus.Equal, s));
				Assert.Equal(4, Statuses(reopened).Count);
			}
		}

		[Fact]
		public void ACreatedScriptsFolderComparesEqualToItsDatabase()
		{
			using (var schemas = new ComparedSchemas())
			using (var shell = new StartedShell())
			{
				var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
				// The source holds four objects (t1, t2, v1 and p1), which is the count Create is
				// expected to return for the folder it writes.
				Assert.Equal(4, ScriptsFolderCreator.Create(new DatabaseMetadataProvider("local", schemas.Connection) { SchemaName = schemas.Source }, folder));
				var side = new Destination(StorageTypes.ScriptsFolder);
				side.SetProperty(DestinationProperty.FolderPath, folder);
				side.SetProperty(DestinationProperty.SchemaName, schemas.Source);
				// The folder written from the source is compared with that same source database,
				// so every object should match.
				var wizard = NewWizard(side, schemas.Side(schemas.Source));
				Assert.True(wizard.Finish());
				var document = (SchemaComparisonDocument)wizard.Document;
				Assert.IsType<MySqlScriptsFolderMetadataProvider>(document.Comparison.SourceProvider);
				Assert.Equal(4, Statuses(document).Count);
				Assert.All(Statuses(document).Values, s => Assert.Equal(ComparisonStatus.Equal, s));
			}
		}

		[Fact]
		public void AServerOlderThan41IsRefused()
		{
			using (var shell = new StartedShell())
			{
				// The recorder is registered as the message service before the wizard starts, so
				// the refusal below lands in its Errors list.
				var messages = new RecordingMessages();
				ServiceManager.AddService<IMessageService>(messages);
				// The folder holds one table script; both sides read it under a declared server
				// version of 4.0.30.
				var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
				File.WriteAllText(Path.Combine(folder, "t.sql"), "CREATE TABLE t (a INT);");
				// Each call builds a new destination, so the two sides do not share one object.
				IDestination Old()
				{
					var d = new Destination(StorageTypes.ScriptsFolder);
					d.SetProperty(DestinationProperty.FolderPath, folder);
					d.SetProperty(DestinationProperty.ServerVersion, new MySqlServerVersion(new Version(4, 0, 30), MySqlServerType.MySql));
					return d;
				}
				var wizard = NewWizard(Old(), Old());
				// Next returning false shows the wizard stays on the page, and exactly one error,
				// the unsupported-version text, must have been shown.
				Assert.False(wizard.Next());
				Assert.Equal(Devart.DbForge.MySql.MySqlCompareSR.SchemaComparison_ServerVersionNotSupported, messages.Errors.Single());
			}
		}

		[Fact]
		public void EditingAnOpenComparisonCopiesTheSettingsInAndRecompares()
		{
			using (var schemas = new ComparedSchemas())
			using (var shell = new StartedShell())
			{
				var wizard = NewWizard(schemas.Side(schemas.Source), schemas.Side(schemas.Target));
				Assert.True(wizard.Finish());
				var document = (SchemaComparisonDocument)wizard.Document;
				// Clearing the modified flag first lets the later assert prove that finishing the
				// edit wizard set it.
				document.SetModified(false);
				var edit = Container.Resolve<SchemaComparisonWizard>();
				// The wizard edits a copy of the comparison, and the document it is given receives
				// the result on Finish.
				var copy = (SchemaComparison)Container.Resolve<ISchemaComparison>();
				document.Comparison.CopyTo(copy);
				edit.SetProperty("Comparison", copy);
				edit.Document = document;
				edit.Start();
				var page = (SchemaComparisonSourceTargetPage)edit.CurrentPage;
				// Pointing the target at the source database means the recomparison on Finish must
				// find the four source objects Equal.
				page.SourceTargetControl.TargetDestination = schemas.Side(schemas.Source);
				Assert.True(edit.Finish());
				Assert.True(document.Modified);
				Assert.Equal(schemas.Source, document.Comparison.TargetProvider.SchemaName);
				Assert.All(Statuses(document).Values, s => Assert.Equal(ComparisonStatus.Equal, s));
				Assert.Equal(4, Statuses(document).Count);
			}
		}

		[Fact]
		public void NewDataComparisonCountsRowsPerTableAndSynchronizationMakesThemEqual()
		{
			using (var schemas = new ComparedSchemas())
			using (var shell = new StartedShell())
			{
				// The target t1 gets the same columns as the source t1 and v1 is dropped, leaving
				// only tables for the data comparison.
				schemas.Run(schemas.Target, "DROP VIEW v1;\nALTER TABLE t1 DROP COLUMN extra, ADD COLUMN age INT");
				var document = schemas.CompareData().Document;
				Assert.Null(document.LastError);
				var t2 = document.DataComparison.DataResult.Tables.Single(t => t.TableName == "t2");
				// From the t2 rows: id 1 matches, id 2 differs ('y' against 'z'), id 3 is only in
				// the source and id 4 only in the target, one row for each status.
				Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { ComparisonStatus.Equal, ComparisonStatus.Different, ComparisonStatus.OnlyInSource, ComparisonStatus.OnlyInTarget }.Select(t2.Count));
				// The key column comes from t2's primary key.
				Assert.Equal(new[] { "id" }, t2.KeyColumns);
				var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sql");
				var synchronization = document.GetSynchronization();
				synchronization.Options.SetValue("SynchronizeType", SynchronizeType.SaveToFile);
				synchronization.Options.SetValue("SynchronizationFileName", file);
				synchronization.Synchronize();
				// Row 3 from the source is written with its NULL value as a literal NULL.
				Assert.Contains("INSERT INTO `t2` (`id`, `v`) VALUES (3, NULL);", File.ReadAllText(file));
				MySqlConnectionsOptionGroup.Current.GetConnections().Add(schemas.Connection);
				var saved = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dcomp");
				document.Save(saved);
				var reopened = (DataComparisonDocument)ServiceManager.Documents.OpenDocument(saved);
				// The reopened document must still count the one target-only row of t2, showing
				// the saved result was read back.
				Assert.Equal(1, reopened.DataComparison.DataResult.Tables.Single(t => t.TableName == "t2").Count(ComparisonStatus.OnlyInTarget));
				// The synchronization made before saving is reused, now executing against the
				// target, and a recomparison must then find every table Equal.
				synchronization.Options.SetValue("SynchronizeType", SynchronizeType.Execute);
				synchronization.Synchronize();
				document.StartComparison(true);
				Assert.All(document.DataComparison.DataResult.Tables, t => Assert.Equal(ComparisonStatus.Equal, t.Status));
			}
		}

		[Fact]
		public void MappingIgnoreCasePairsObjectsWhoseNamesDifferOnlyInCase()
		{
			using (var schemas = new ComparedSchemas())
			using (var shell = new StartedShell())
			{
				// Renaming t2 in the target makes the two names differ only in case.
				schemas.Run(schemas.Target, "RENAME TABLE t2 TO T2");
				var wizard = NewWizard(schemas.Side(schemas.Source), schemas.Side(schemas.Target));
				Assert.True(wizard.Finish());
				var document = (SchemaComparisonDocument)wizard.Document;
				// With the default options the source t2 is paired with the target T2.
				Assert.Equal("T2", document.SchemaComparison.Result.ComparisonObjects.OfType<SchemaComparisonObject>().Single(o => o.Name == "t2").Target.Name);
				// Turning MappingIgnoreCase off and recomparing splits the pair into two unmatched
				// objects, one per side.
				document.Comparison.Options.SetValue("MappingIgnoreCase", false);
				document.StartComparison(true);
				Assert.Equal(ComparisonStatus.OnlyInSource, Statuses(document)["TABLE t2"]);
				Assert.Equal(ComparisonStatus.OnlyInTarget, Statuses(document)["TABLE T2"]);
			}
		}
	}

	public class CompareCommandLineTests
	{
		[Fact]
		public void SaveArgumentsFileWritesTheSidesAndTheChangedOptionsOnly()
		{
			using (var schemas = new ComparedSchemas())
			using (var shell = new StartedShell())
			{
				var container = ServiceManager.GetContainer(Constants.MySqlProviderId);
				var wizard = container.Resolve<SchemaComparisonWizard>();
				wizard.SetProperty("Comparison", container.Resolve<ISchemaComparison>());
				wizard.Start();
				var page = (SchemaComparisonSourceTargetPage)wizard.CurrentPage;
				page.SourceTargetControl.SourceDestination = schemas.Side(schemas.Source);
				page.SourceTargetControl.TargetDestination = schemas.Side(schemas.Target);
				// Next must succeed before options are set, since the options changed below belong
				// to the wizard's SchemaComparison after the source/target page.
				Assert.True(wizard.Next());
				wizard.SchemaComparison.Options.SetValue("IgnoreCase", true);
				var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
				wizard.SaveArgumentsFile(file);
				var lines = File.ReadAllLines(file, System.Text.Encoding.UTF8);
				Assert.Equal("/schemacompare", lines[0]);
				// The connection text uses Host= and holds no password, and the database is the
				// source schema.
				Assert.Contains("/source connection:\"Host=127.0.0.1;Port=3306;User Id=datagen;Database=" + schemas.Source + "\"", lines);
				Assert.Contains("/compoptions:IgnoreCase=True", lines);
				Assert.Contains("/sync", lines);
				// Only options changed from their defaults are written, so no synchronization
				// options and no execute or error-code lines appear.
				Assert.DoesNotContain(lines, l => l.StartsWith("/syncoptions") || l.StartsWith("/execute") || l.StartsWith("/errorcode"));
			}
		}

		[Fact]
		public void SaveAsCommandLineFromTheDataSynchronizationWizardWritesADataCompareCommand()
		{
			using (var schemas = new ComparedSchemas())
			using (var shell = new StartedShell())
			{
				var text = DataSynchronizationCommandLine(schemas, synchronization => synchronization.SaveAsCommandLine());
				// TrimEnd removes a trailing carriage return, so the first line must end with the
				// data comparison switch.
				Assert.EndsWith(" /datacompare", text.Split('\n')[0].TrimEnd());
				Assert.Contains("/target connection:\"Host=127.0.0.1;Port=3306;User Id=datagen;Database=" + schemas.Target + "\"", text);
			}
		}

		/// <summary>
		/// Compares the schemas' data, runs the action on a data synchronization wizard of the result
		/// and gives the text of the command-line editor that the action opened.
		/// </summary>
		private static string DataSynchronizationCommandLine(ComparedSchemas schemas, Action<MySqlDataSynchronizationWizard> action)
		{
			var comparison = schemas.CompareData();
			string text = null;
			EventHandler idle = (s, e) =>
			{
				var form = Application.OpenForms.OfType<Devart.DbForge.UI.CommandLineSettingsEditor.CmdSettingsEditorForm>().FirstOrDefault();
				text = form?.CommandText ?? text;
				form?.Close();
			};
			Application.Idle += idle;
			using (var synchronization = ServiceManager.GetContainer(Constants.MySqlProviderId).Resolve<MySqlDataSynchronizationWizard>())
			{
				synchronization.Synchronization = comparison.Document.GetSynchronization();
				action(synchronization);
			}
			// The handler is removed only after the wizard is disposed, so a form opened while it
			// is torn down is still closed.
			Application.Idle -= idle;
			return text;
		}

		[Fact]
		public void SaveCommandLineCarriesTheValueTypedOnTheCurrentPage()
		{
			using (var schemas = new ComparedSchemas())
			using (var shell = new StartedShell())
			{
				var text = DataSynchronizationCommandLine(schemas, wizard =>
				{
					wizard.Start();
					wizard.Show();
					var output = wizard.CurrentPage;
					// Choosing the file output and typing a path without leaving the page checks
					// that the value reaches the command line before the page is committed.
					output.Controls.OfType<RadioButton>().Single(r => r.Text.EndsWith("to a file")).Checked = true;
					output.Controls.OfType<TextBox>().Single().Text = "/tmp/typed sync.sql";
					AllControls(wizard).OfType<Button>().Single(b => b.Text == "Save Command Line...").PerformClick();
				});
				// The typed path holds a space and is expected quoted.
				Assert.Contains("/sync:\"/tmp/typed sync.sql\"", text.Split('\n').Select(l => l.TrimEnd()));
			}
		}

		/// <summary>
		/// Walks the whole control tree depth first, each control before its children, since the
		/// button sits inside nested containers.
		/// </summary>
		private static IEnumerable<Control> AllControls(Control control) => control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c)));

		[Fact]
		public void TheBatFileHoldsOneCommandLineAndTheArgumentsFileOneArgumentALine()
		{
			var parameters = new Devart.DbForge.Compare.ConsoleMode.CompareCommandLineParameters { ComparisonType = ComparisonType.Schema, SyncFile = "C:/out dir/s.sql", ComparisonOptions = new SchemaComparisonOptionGroup(), SynchronizationOptions = new SchemaSynchronizationOptionGroup() };
			var model = new Devart.DbForge.Compare.CommandLineSettingsEditor.ComparisonCmdEditorBuilder(new IocContainer(), parameters).EditorModel;
			using (var form = new Devart.DbForge.UI.CommandLineSettingsEditor.CmdSettingsEditorForm(model, 1830, "Schema Comparison"))
				Assert.Equal(Path.GetFileName(Application.ExecutablePath) + " /schemacompare /sync /sync:\"C:/out dir/s.sql\"", form.BatchText);
			Assert.Equal(new[] { "/schemacompare", "/sync", "/sync:\"C:/out dir/s.sql\"" },
				((Devart.DbForge.Compare.CommandLineSettingsEditor.ComparisonCmdEditorModel)model.BuilderModel).GetParametersText().Split(new[] { Environment.NewLine }, StringSplitOptions.None));
		}

		[Fact]
		public void DependentAttributesFollowTheirConditions()
		{
			var parameters = new Devart.DbForge.Compare.ConsoleMode.CompareCommandLineParameters { ComparisonType = ComparisonType.Schema, SyncFile = "C:/out dir/s.sql", ComparisonOptions = new SchemaComparisonOptionGroup(), SynchronizationOptions = new SchemaSynchronizationOptionGroup() };
			var model = new Devart.DbForge.Compare.CommandLineSettingsEditor.ComparisonCmdEditorBuilder(new IocContainer(), parameters).EditorModel;
			// status is read once, so the last assert relies on it being the model's live
			// dictionary and not a copy.
			var status = model.BuilderModel.AttributesToEnabledStatus;
			Assert.False(status["compoptions"]);
			Assert.True(status["syncfile"]);
			Assert.False(status["execute"]);
			var execute = model.AllAttributes.Single(a => a.Key == "execute");
			// Enabling execute must make errorcode available, and disabling syncfile afterwards
			// must turn execute off again.
			model.SetEnabled(execute, true);
			Assert.True(model.IsAvailable(model.AllAttributes.Single(a => a.Key == "errorcode")));
			Assert.Contains("/sync:\"C:/out dir/s.sql\"", model.BuilderModel.GetCommandText());
			model.SetEnabled(model.AllAttributes.Single(a => a.Key == "syncfile"), false);
			Assert.False(status["execute"]);
		}
	}

	public class CompareRuleTests
	{
		[Theory]
		[InlineData("10.11.19-MariaDB-0+deb12u1", "10.11.19", 101119, MySqlServerType.MariaDb)]
		[InlineData("8.0.36-log", "8.0.36", 80036, MySqlServerType.MySql)]
		[InlineData("4.0.30", "4.0.30", 40030, MySqlServerType.MySql)]
		public void ServerVersionsAreReadFromRawStrings(string raw, string version, int number, MySqlServerType type)
		{
			Assert.Equal(version, MySqlCommonUtils.GetServerVersionString(raw));
			Assert.Equal(number, MySqlCommonUtils.GetServerVersionNumber(raw));
			Assert.Equal(type, MySqlCommonUtils.GetServerType(raw));
		}

		private static SchemaObjectDefinition Def(string ddl) => new SchemaObjectDefinition { Type = "TABLE", Name = "t", Ddl = ddl };

		[Fact]
		public void StatusIgnoresAutoIncrementDefinerSchemaAndWhitespaceAndCaseOnlyWhenAsked()
		{
			var source = Def("CREATE TABLE `t` (\n  `a` int\n) ENGINE=InnoDB AUTO_INCREMENT=5");
			var target = Def("CREATE TABLE `t` (  `a` int ) ENGINE=InnoDB AUTO_INCREMENT=9");
			// The two DDLs differ only in whitespace and AUTO_INCREMENT (5 against 9), which must
			// not count as a difference.
			Assert.Equal(ComparisonStatus.Equal, SchemaComparison.Classify(new SchemaComparisonObject { Source = source, Target = target }, "s", "t", false));
			var view = new SchemaComparisonObject { Source = Def("CREATE DEFINER=`a`@`%` VIEW `v` AS select `s`.`t`.`A`"), Target = Def("CREATE DEFINER=`b`@`localhost` VIEW `v` AS select `x`.`t`.`a`") };
			// The views differ in definer, in the schema prefix (s against x, the names passed in)
			// and in the case of A; the first two are ignored here, the case only when the last
			// argument is true.
			Assert.Equal(ComparisonStatus.Different, SchemaComparison.Classify(view, "s", "x", false));
			Assert.Equal(ComparisonStatus.Equal, SchemaComparison.Classify(view, "s", "x", true));
			Assert.Equal(ComparisonStatus.OnlyInSource, SchemaComparison.Classify(new SchemaComparisonObject { Source = source }, "s", "t", false));
			Assert.Equal(ComparisonStatus.OnlyInTarget, SchemaComparison.Classify(new SchemaComparisonObject { Target = target }, "s", "t", false));
		}

		[Fact]
		public void MappingPairsByTypeAndNameWithCaseOnlyWhenIgnoreCase()
		{
			var mapper = new SchemaComparisonObjectMapper();
			var source = new[] { new SchemaObjectDefinition { Type = "TABLE", Name = "Orders" }, new SchemaObjectDefinition { Type = "VIEW", Name = "v" } };
			var target = new[] { new SchemaObjectDefinition { Type = "TABLE", Name = "orders" }, new SchemaObjectDefinition { Type = "TABLE", Name = "v" } };
			// Without ignoring case, Orders and orders stay apart, and VIEW v and TABLE v differ
			// in type, giving four objects.
			mapper.Map(source, target, false);
			Assert.Equal(4, mapper.ComparisonObjects.Count);
			// A second Map on the same mapper replaces its objects: Orders now pairs with orders,
			// so 1 + 2 = 3.
			mapper.Map(source, target, true);
			Assert.Equal(3, mapper.ComparisonObjects.Count);
			Assert.Equal("orders", mapper.ComparisonObjects.Single(o => o.Source?.Name == "Orders").Target.Name);
		}

		[Fact]
		public void AlterTableAddsModifiesAndDropsColumnsAndIndexes()
		{
			var source = "CREATE TABLE `t` (\n  `id` int NOT NULL,\n  `name` varchar(20) DEFAULT NULL,\n  `age` int DEFAULT NULL,\n  PRIMARY KEY (`id`),\n  KEY `ix_name` (`name`)\n) ENGINE=InnoDB";
			var target = "CREATE TABLE `t` (\n  `id` int NOT NULL,\n  `name` varchar(10) DEFAULT NULL,\n  `extra` int DEFAULT NULL,\n  PRIMARY KEY (`id`),\n  KEY `ix_name` (`extra`)\n) ENGINE=MyISAM";
			// ix_name keeps its name but covers another column, so it is dropped and added again;
			// age is placed after name, its neighbour in the source; the primary key matches and
			// is left out; identical DDL gives null.
			var alter = SchemaSynchronization.AlterTable("t", source, target);
			Assert.Contains("DROP INDEX `ix_name`", alter);
			Assert.Contains("MODIFY COLUMN `name` varchar(20) DEFAULT NULL", alter);
			Assert.Contains("ADD COLUMN `age` int DEFAULT NULL AFTER `name`", alter);
			Assert.Contains("DROP COLUMN `extra`", alter);
			Assert.Contains("ADD KEY `ix_name` (`name`)", alter);
			Assert.Contains("ENGINE=InnoDB", alter);
			Assert.DoesNotContain("PRIMARY", alter);
			Assert.Null(SchemaSynchronization.AlterTable("t", source, source));
		}

		[Fact]
		public void GridValuesFollowTheDataEditorOptions()
		{
			// The formatter reads the DataEditor options of the running shell, so the shell must
			// be started first.
			using (new StartedShell())
			using (var formatter = new Devart.DbForge.Compare.UI.DataComparison.Controllers.CompareGridValueFormatter())
			{
				// NULL, binary and other values are shown in different ways; plain text yields
				// null.
				Assert.Equal("NULL", formatter.FormatCellValue(DBNull.Value));
				Assert.Equal(LobStream.DataString, formatter.FormatCellValue(new byte[] { 1 }));
				Assert.Null(formatter.FormatCellValue("text"));
				ServiceManager.Options.SetValue("DataEditor", "FloatFormat", "F2");
				ServiceManager.Options.SetValue("DataEditor", "DateTimeEditFormat", "yyyy/MM/dd");
				// The expected value is built with the same format string, so the assert holds
				// whatever decimal separator the culture uses.
				Assert.Equal(1.5.ToString("F2"), formatter.FormatCellValue(1.5));
				Assert.Equal("2024/02/03", formatter.FormatCellValue(new DateTime(2024, 2, 3)));
			}
		}

		[Fact]
		public void EditingAScriptsFolderSideWithARawMariaDbVersionKeepsItsVersion()
		{
			using (new StartedShell())
			{
				var container = ServiceManager.GetContainer(Constants.MySqlProviderId);
				var comparison = (SchemaComparison)container.Resolve<ISchemaComparison>();
				// The version is the raw server string with a MariaDB suffix, as a scripts folder
				// may store it.
				comparison.SourceProvider = comparison.TargetProvider = new MySqlScriptsFolderMetadataProvider(container) { ServerVersion = "10.11.6-MariaDB-log", FolderPath = Path.GetTempPath() };
				var wizard = container.Resolve<SchemaComparisonWizard>();
				wizard.SetProperty("Comparison", comparison);
				wizard.Start();
				var destination = ((SchemaComparisonSourceTargetPage)wizard.CurrentPage).SourceTargetControl.SourceDestination;
				// Opening the wizard must keep only the numeric part, 10.11.6, as the side's
				// server version.
				Assert.Equal(new Version(10, 11, 6), ((MySqlServerVersion)destination.GetProperty(DestinationProperty.ServerVersion)).Value);
			}
		}

		[Fact]
		public void WizardSupportsExactlyThePropertiesItSets()
		{
			using (new StartedShell())
			{
				var container = ServiceManager.GetContainer(Constants.MySqlProviderId);
				var wizard = container.Resolve<SchemaComparisonWizard>();
				Assert.False(wizard.IsPropertySupported("Database"));
				// Each name is passed as the assert message so a failure shows which of the eight
				// properties is not supported.
				foreach (var name in new[] { "Comparison", "SourceSchema", "TargetSchema", "Project", "Caption", "PageSchemaComparisonMapping", "PageSchemaComparisonSourceTarget", "SelectedObject" })
					Assert.True(wizard.IsPropertySupported(name), name);
			}
		}
	}
}
