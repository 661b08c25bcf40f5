/*
 * Plugs MySQL schema and data comparison into the shell. IocModuleRegistration maps the MySQL
 * comparison, wizard, storage and option types onto the general ones, and IocConfiguration puts
 * one comparison service into the MySQL provider container. ModuleInitializer registers the .scomp
 * and .dcomp document factories and the option groups. CompareModuleBase adds a Database menu
 * command whose handler resolves the provider container and calls the subclass's Run, which opens
 * the schema or data comparison wizard. The schema module also adds a command that writes a
 * database's objects into a scripts folder, but only when that feature is available.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Devart.DbForge.Compare.Data.Synchronization;
using Devart.DbForge.Compare.MySql;
using Devart.DbForge.Compare.Wizards;
using Devart.Shell;
using Devart.Shell.Core.Interfaces.Services.Command;
using Devart.Shell.Integration.Interfaces;

namespace Devart.DbForge.Compare.UI.MySql
{
	/// <summary>
	/// The comparison types of the MySQL provider.
	/// </summary>
	[IocRegistration(Feature = "Provider")]
	public class IocModuleRegistration : IIocModuleRegistration
	{
		/// <summary>
		/// Each call maps a MySQL type onto the general type that the comparison code resolves, so
		/// resolving for example ISchemaComparison or SchemaComparisonWizard from this container
		/// yields the MySQL class.
		/// </summary>
		public void Register(IIocContainerBuilder builder)
		{
			builder.Register<MySqlSchemaComparison, ISchemaComparison>();
			builder.Register<MySqlSchemaComparisonWizardController, SchemaComparisonWizardController>();
			builder.Register<MySqlSchemaComparisonSettingsStorage, SchemaComparisonSettingsStorage>();
			builder.Register<MySqlDataComparisonWizardController, DataComparisonWizardController>();
			// Data synchronization has no MySQL class here; the shared DataSynchronization class
			// serves IDataSynchronization as it is.
			builder.Register<DataSynchronization, IDataSynchronization>();
			builder.Register<MySqlSchemaComparisonWizard, SchemaComparisonWizard>();
			builder.Register<MySqlSchemaSynchronizationWizard, SchemaSynchronizationWizard>();
			builder.Register<MySqlDataComparisonWizard, DataComparisonWizard>();
			builder.Register<MySqlDataSynchronizationWizard, DataSynchronizationWizard>();
			builder.Register<MySqlScriptsFolderMetadataProvider, IScriptFolderMetadataProvider>();
			builder.Register<MySqlSchemaComparisonOptionGroup, SchemaComparisonOptionGroup>();
			builder.Register<MySqlSchemaSynchronizationOptionGroup, SchemaSynchronizationOptionGroup>();
			builder.Register<MySqlDataComparisonOptionGroup, DataComparisonOptionGroup>();
			builder.Register<MySqlDataSynchronizationOptionGroup, DataSynchronizationOptionGroup>();
		}
	}

	/// <summary>
	/// Gives the MySQL provider's container its comparison service.
	/// </summary>
	public class IocConfiguration : IModuleBase
	{
		public void Attach(IShellIntegration shellIntegration)
		{
			// The service is built with the provider container and registered there as one
			// instance, so every resolve of IComparisonService from that container returns the
			// same object.
			var container = ServiceManager.GetContainer(Constants.MySqlProviderId);
			container.RegisterInstance<IComparisonService>(new ComparisonService(container));
		}

		public void Detach()
		{
		}
	}

	[DocumentFactory(SchemaComparisonDocumentFactory.FactoryId)]
	[DocumentFactoryExtension(Extension = "scomp")]
	public class SchemaComparisonDocumentFactory : DocumentFactory
	{
		/// <summary>
		/// Parsed into a Guid both by the DocumentFactory attribute and by ModuleInitializer, which
		/// uses it to pick the container the document class is registered in; the two factory ids
		/// differ only in their last digit.
		/// </summary>
		public const string FactoryId = "6D2F3C4A-6B1E-4C57-9F0A-2E8B7C1D5A01";

		/// <summary>
		/// The base constructor receives the MySQL provider id, tying these documents to that
		/// provider.
		/// </summary>
		public SchemaComparisonDocumentFactory() : base(Constants.MySqlProviderId)
		{
		}
	}

	[DocumentFactory(DataComparisonDocumentFactory.FactoryId)]
	[DocumentFactoryExtension(Extension = "dcomp")]
	public class DataComparisonDocumentFactory : DocumentFactory
	{
		public const string FactoryId = "6D2F3C4A-6B1E-4C57-9F0A-2E8B7C1D5A02";

		public DataComparisonDocumentFactory() : base(Constants.MySqlProviderId)
		{
		}
	}

	/// <summary>
	/// The .scomp and .dcomp document types and the comparison option groups.
	/// </summary>
	public class ModuleInitializer : IModuleBase
	{
		public void Attach(IShellIntegration shellIntegration)
		{
			// Each document class is registered in the container named by its factory's id, the
			// same id the factory attribute carries, so .scomp pairs with SchemaComparisonDocument
			// and .dcomp with DataComparisonDocument.
			ServiceManager.GetContainer(new Guid(SchemaComparisonDocumentFactory.FactoryId)).Register<SchemaComparisonDocument, IDocument>();
			ServiceManager.GetContainer(new Guid(DataComparisonDocumentFactory.FactoryId)).Register<DataComparisonDocument, IDocument>();
			// With no document service the factories are skipped without error.
			ServiceManager.Documents?.RegisterFactory(new SchemaComparisonDocumentFactory());
			ServiceManager.Documents?.RegisterFactory(new DataComparisonDocumentFactory());
			// Option groups are registered only when the option service is the concrete
			// OptionService; otherwise none of them is.
			if (ServiceManager.Options is OptionService options)
			{
				foreach (var group in new IOptionGroup[] { new MySqlSchemaComparisonOptionGroup(), new MySqlSchemaSynchronizationOptionGroup(), new MySqlDataComparisonOptionGroup(), new MySqlDataSynchronizationOptionGroup() })
					options.Register(group);
				// DataEditor is registered only if no group of that name exists yet, so one
				// registered elsewhere is kept.
				if (options.GetGroup("DataEditor") == null)
					options.Register(new DataEditorOptionGroup());
			}
		}

		public void Detach()
		{
		}
	}

	/// <summary>
	/// A command of the comparison modules: added to the Database menu, run by its handler.
	/// </summary>
	public abstract class CompareModuleBase : IModuleBase, IModuleCommands
	{
		protected abstract string CommandName { get; }
		protected abstract string CommandText { get; }
		protected abstract int Position { get; }
		/// <summary>
		/// Subclasses override this to use another command group and provider id; by default the
		/// schema comparison constants apply.
		/// </summary>
		protected virtual CompareUIConsts Consts => MySqlSchemaCompareUIConsts.Instance;

		public void Attach(IShellIntegration shellIntegration)
		{
		}

		public void Detach()
		{
		}

		/// <summary>
		/// Adds the command group if it is missing, then the command, its handler and its place in
		/// CRDatabaseMenu; the handler resolves the provider container at each run and reports
		/// success whatever Run returns.
		/// </summary>
		public void RegisterCommands(ICommandsIntegration commands)
		{
			if (!commands.ContainsGroup(Consts.CommandGroup))
				commands.AddGroup(Consts.CommandGroup);
			// The second text is CommandText with every "..." removed, so a text such as
			// "Compare..." becomes "Compare".
			commands.Add(CommandName, Consts.CommandGroup, "Database", CommandText, CommandText.Replace("...", ""), -1, CommandBehaviour.None);
			(ServiceManager.Commands as ICommandHandlerRegistrator)?.RegisterCommandHandlers(CommandName, Consts.CommandGroup,
				(ICommand c, ref CommandStatus s, object p) => { Run(ServiceManager.GetContainer(Consts.ProviderId)); s = CommandStatus.ExecuteSucceeded; }, null);
			// Position places the entry in the menu: 2000 for schema comparison, 2010 for data
			// comparison.
			ServiceManager.CommandBars?.AddBarControl(CommandBarControlType.Menu, CommandName, Consts.CommandGroup, "CRDatabaseMenu", Position, null);
		}

		public abstract DialogResult Run(IIocContainer container);
	}

	public class MySqlSchemaCompareModule : CompareModuleBase, IModuleCommands
	{
		/// <summary>
		/// The class lists IModuleCommands again and implements it explicitly, so calls through the
		/// interface land here: the base registration runs first, and the scripts folder command is
		/// added only when the ComparerScriptsFolder feature is available.
		/// </summary>
		void IModuleCommands.RegisterCommands(ICommandsIntegration commands)
		{
			RegisterCommands(commands);
			if (!ServiceManager.Features.IsAvailable("ComparerScriptsFolder"))
				return;
			commands.Add("CreateScriptsFolderMenu", "Database", "Database", global::Devart.DbForge.MySql.MySqlCompareSR.CreateScriptsFolder, "Create Scripts Folder", -1, CommandBehaviour.None);
			(ServiceManager.Commands as ICommandHandlerRegistrator)?.RegisterCommandHandlers("CreateScriptsFolderMenu", "Database",
				(ICommand c, ref CommandStatus s, object p) => { CreateScriptsFolder(); s = CommandStatus.ExecuteSucceeded; }, null);
		}

		/// <summary>
		/// Asks for a connection, a database and a folder, and writes the database's objects there.
		/// </summary>
		private static void CreateScriptsFolder()
		{
			// A modal form built in code; the using block disposes it and its controls once the
			// dialog has closed.
			using (var form = new Form { Text = global::Devart.DbForge.MySql.MySqlCompareSR.CreateScriptsFolder, Size = new System.Drawing.Size(420, 220), StartPosition = FormStartPosition.CenterParent })
			{
				var connection = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
				// The list shows the saved connections by name, since MySqlDataConnection.ToString
				// returns Name.
				connection.Items.AddRange(global::Devart.DbForge.MySql.MySqlConnectionsOptionGroup.Current.GetConnections().ToArray());
				var database = new TextBox { Dock = DockStyle.Top };
				var folder = new TextBox { Dock = DockStyle.Top };
				var ok = new Button { Text = "Create", Dock = DockStyle.Bottom };
				// Without a connection the dialog stays open and says what is missing.
				ok.Click += (s, e) =>
				{
					if (connection.SelectedItem != null)
						form.DialogResult = DialogResult.OK;
					else
						ServiceManager.Messages?.ShowError(form, global::Devart.DbForge.MySql.MySqlCompareSR.CreateScriptsFolder_SelectConnection);
				};
				// Docked controls are laid out from the end of the collection, so this reversed
				// order puts Create at the bottom and shows Connection, Database and Folder from
				// top to bottom, each under its label.
				form.Controls.AddRange(new Control[] { folder, new Label { Text = "Folder", Dock = DockStyle.Top }, database, new Label { Text = "Database", Dock = DockStyle.Top }, connection, new Label { Text = "Connection", Dock = DockStyle.Top }, ok });
				// Closing the form any way other than Create returns here without writing
				// anything.
				if (form.ShowDialog(ServiceManager.Shell?.MainWindow) != DialogResult.OK)
					return;
				try
				{
					// The cast holds because the combo box holds only MySqlDataConnection items,
					// and Create closes the form only once one is selected.
					var selected = (global::Devart.DbForge.MySql.MySqlDataConnection)connection.SelectedItem;
					// The database text is read as the schema and the folder text is the target,
					// both as typed; Create returns the number of objects written, shown as that
					// count followed by " object(s) written to " and the folder.
					var count = ScriptsFolderCreator.Create(new DatabaseMetadataProvider(selected.Name, selected) { SchemaName = database.Text }, folder.Text);
					ServiceManager.Messages?.ShowMessage(ServiceManager.Shell?.MainWindow, count + " object(s) written to " + folder.Text);
				}
				catch (Exception e)
				{
					// Any failure while reading or writing is shown as its message only; the
					// dialog is already closed by then.
					ServiceManager.Messages?.ShowError(ServiceManager.Shell?.MainWindow, e.Message);
				}
			}
		}

		protected override string CommandName => "NewSchemaComparison";
		protected override string CommandText => global::Devart.DbForge.MySql.MySqlCompareSR.NewSchemaComparison;
		protected override int Position => 2000;

		/// <summary>
		/// Resolves a fresh wizard, hands it a new schema comparison (a MySqlSchemaComparison
		/// through the registration above) and runs it modally on the main window; the wizard is
		/// disposed after Run returns.
		/// </summary>
		public override DialogResult Run(IIocContainer container)
		{
			using (var wizard = container.Resolve<SchemaComparisonWizard>())
			{
				wizard.SetProperty("Comparison", container.Resolve<ISchemaComparison>());
				return wizard.Run(ServiceManager.Shell?.MainWindow);
			}
		}
	}

	public class MySqlDataCompareModule : CompareModuleBase
	{
		protected override CompareUIConsts Consts => MySqlDataCompareUIConsts.Instance;
		protected override string CommandName => "NewDataComparison";
		protected override string CommandText => global::Devart.DbForge.MySql.MySqlCompareSR.NewDataComparison;
		protected override int Position => 2010;

		/// <summary>
		/// Unlike the schema module, no comparison is passed in; the wizard runs as resolved and is
		/// disposed afterwards.
		/// </summary>
		public override DialogResult Run(IIocContainer container)
		{
			using (var wizard = container.Resolve<DataComparisonWizard>())
				return wizard.Run(ServiceManager.Shell?.MainWindow);
		}
	}
}
