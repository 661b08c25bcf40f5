/*
 * Start wires the application in a fixed order. It resets the service registry, loads and
 * localizes the part assemblies, and registers the shared services and the shell's own commands.
 * It then loads module contents, adds trial commands and registers command bars. Last it builds
 * the main window, checks the license, shows pinned tool windows and reopens remembered files.
 * RememberOpenDocuments writes the open file paths into the restore option group, and the next
 * Start reads them back. Dispose detaches modules and saves options only once, keyed on Loader.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using CommandBarSetup;
using Devart.DbForge.Core;
using Devart.DbForge.Core.Trial;
using Devart.Shell;
using Devart.Shell.Core.Interfaces.Services.Command;
using Devart.Shell.Integration;
using Devart.Shell.Integration.Interfaces;
using Devart.Shell.Properties;

namespace Devart.DbForge.Shell.Core
{
	/// <summary>
	/// The start: creates the shell's services, loads every part's modules, builds the command bars
	/// and the main window; on dispose it detaches the modules and saves the options.
	/// </summary>
	public class ShellHost : IShell, IDisposable
	{
		/// <summary>
		/// Passed unchanged to the FeatureService that Start registers.
		/// </summary>
		public static readonly string[] AvailableFeatures =
			{ "Provider", "ExecutionListener", "DataGenerator", "SchemaComparerCmd", "DataComparerCommandLine", "ComparerScriptsFolder", "VersionControl" };

		/// <summary>
		/// When null, Start builds the path from the roaming application-data folder, the product's
		/// ConfigFolderName string and "Options.xml".
		/// </summary>
		private readonly string optionsFile;

		public ShellHost(string optionsFile = null)
		{
			this.optionsFile = optionsFile;
		}

		/// <summary>
		/// These properties stay null until Start sets them.
		/// </summary>
		public IProductInfo ProductInfo { get; private set; }
		public CommandService Commands { get; private set; }
		public OptionService Options { get; private set; }
		public ModuleLoader Loader { get; private set; }
		public TrialLogic Trial { get; private set; }
		public MainForm Form { get; private set; }
		/// <summary>
		/// Replaced only when Localize gets a non-empty culture name.
		/// </summary>
		public CultureInfo Culture { get; private set; } = CultureInfo.CurrentUICulture;
		public System.Windows.Forms.IWin32Window MainWindow => Form;

		/// <summary>
		/// The assemblies of the program's parts: the shell's first, then the others beside the exe.
		/// </summary>
		public static IList<Assembly> GetPartAssemblies()
		{
			// Takes the files matching Devart.*.dll in the base folder and sorts the names
			// ordinally before loading them.
			var folder = AppDomain.CurrentDomain.BaseDirectory;
			var assemblies = Directory.GetFiles(folder, "Devart.*.dll").OrderBy(f => f, StringComparer.Ordinal)
				.Select(Assembly.LoadFrom).ToList();
			// The sort key is 0 for ServiceManager's assembly and 1 for every other one. For
			// example, Devart.A.dll and the shell's dll get keys 1 and 0, so the shell's assembly
			// moves to the front.
			assemblies.Sort((a, b) => (a == typeof(ServiceManager).Assembly ? 0 : 1).CompareTo(b == typeof(ServiceManager).Assembly ? 0 : 1));
			// The host's own assembly is added after the loaded files, so Localize and the module
			// loader see it too.
			assemblies.Add(typeof(ShellHost).Assembly);
			return assemblies;
		}

		public MainForm Start()
		{
			ServiceManager.Reset();
			ProductInfo = new DataGeneratorProductInfo();
			var assemblies = GetPartAssemblies();
			// Runs before any StringsRes caption is read for the bars and commands below, so menus
			// are built in the product culture.
			Localize(assemblies, ProductInfo.GetString("ProductCulture"));

			Commands = new CommandService();
			// For example, with no options file given, the options are read from
			// ApplicationData\<ConfigFolderName>\Options.xml.
			Options = new OptionService(optionsFile ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
				ProductInfo.GetString("ConfigFolderName"), "Options.xml"));
			ServiceManager.AddService<IShell>(this);
			ServiceManager.AddService<IProductInfo>(ProductInfo);
			ServiceManager.AddService<IEventAggregator>(new EventAggregator());
			ServiceManager.AddService<IFeatureService>(new FeatureService(AvailableFeatures));
			ServiceManager.AddService<IOptionService>(Options);
			ServiceManager.AddService<IDocumentService>(new DocumentService());
			ServiceManager.AddService<IMessageService>(new MessageService());
			ServiceManager.AddService<IAnalyticsService>(new AnalyticsService());
			ServiceManager.AddService<IVisualStyle>(new VisualStyle());
			ServiceManager.AddService<ICommandBarService>(CreateCommandBars());
			ServiceManager.AddService<ICommandService>(Commands);
			// The same CommandService object is registered under three service interfaces.
			ServiceManager.AddService<ICommandHandlerRegistrator>(Commands);
			ServiceManager.AddService<ICommandsIntegration>(Commands);
			// Runs only after every service above is registered, since it reads
			// ServiceManager.CommandBars and Commands.
			RegisterShellCommands();

			Loader = new ModuleLoader(Commands);
			// Modules are loaded after the services exist, so they can resolve them while loading.
			Loader.Load(assemblies);

			// The Lazy wrappers create the filter and the activation commands only when TrialLogic
			// first asks for them.
			Trial = new TrialLogic(ProductInfo, new Lazy<IBlockCommandsFilter>(() => new BlockCommandsFilter()),
				new Lazy<IActivationCommands>(() => new TrialActivation.TrialActivationCommands()));
			Trial.RegisterCommands(Commands);
			Trial.RegisterCommandHandlers(Commands);
			Trial.SetupUI(ServiceManager.CommandBars);
			// Runs after the modules and the trial logic have added their commands to the bars.
			CommandBarRegistrar.RegisterCommandBars();

			Form = new MainForm(this);
			// IWindowService is registered only here, so it does not exist while modules load.
			ServiceManager.AddService<IWindowService>(Form);
			var trialProduct = ProductInfo as TrialProductInfo;
			// When ProductInfo is not a TrialProductInfo, both the license check and the license
			// event are skipped.
			trialProduct?.ValidateLicense(true);
			Trial.OnShellStarted();
			// Published once OnShellStarted has subscribed the filter and the analytics to it.
			if (trialProduct != null)
				ServiceManager.Events.GetEvent<LicenseInfoEvent>().Publish(new LicenseInfoEventArgs(trialProduct.Licensed));

			// Only tool windows whose layout attribute says Pinned are opened at start; those
			// without the attribute stay hidden.
			foreach (var toolWindow in Loader.ToolWindows)
				if (toolWindow.GetCustomAttribute<ToolWindowLayoutAttribute>()?.Pinned == true)
					Form.ShowToolWindow(toolWindow.GetCustomAttribute<ToolWindowAttribute>().Id);
			// Runs last because it may call Form.ActivateFirstWindow.
			RestoreDocuments();
			return Form;
		}

		/// <summary>
		/// The culture comes from the app setting "culture"; every resource class that an assembly
		/// names in a LocalizableResources attribute takes it.
		/// </summary>
		public void Localize(IEnumerable<Assembly> assemblies, string cultureName)
		{
			// With a null or empty name, Culture and the thread's UI culture stay as they are, but
			// every resource class still receives Culture.
			if (!string.IsNullOrEmpty(cultureName))
			{
				Culture = CultureInfo.GetCultureInfo(cultureName);
				Thread.CurrentThread.CurrentUICulture = Culture;
			}
			// An assembly may carry several LocalizableResources attributes, and each one is told
			// the culture.
			foreach (var assembly in assemblies)
				foreach (var attribute in assembly.GetCustomAttributes<LocalizableResourcesAttribute>())
					attribute.Localize(Culture);
		}

		/// <summary>
		/// The File, Tools and Help bar ids here are the ones RegisterShellCommands attaches its
		/// menu items to.
		/// </summary>
		private static ICommandBarService CreateCommandBars()
		{
			var bars = new CommandBarService();
			bars.AddBar("CRFileMenu", StringsRes.MenuFile, false);
			bars.AddBar("CRDatabaseMenu", StringsRes.MenuDatabase, false);
			bars.AddBar("TasksMenu", StringsRes.MenuTasks, false);
			bars.AddBar("CRToolsMenu", StringsRes.MenuTools, false);
			bars.AddBar("CRHelpMenu", StringsRes.MenuHelp, false);
			bars.AddBar("ToolbarStandard", StringsRes.ToolbarStandard, true);
			return bars;
		}

		private void RegisterShellCommands()
		{
			var bars = ServiceManager.CommandBars;
			// Each command is added, given its handlers and placed on a bar at a position. The
			// fifth argument is the text with "&" removed, so "&Save" becomes "Save".
			void Add(string name, string text, string bar, int position, CommandHandler execute, CommandHandler update = null)
			{
				Commands.Add(name, "Standard", "Shell", text, text.Replace("&", string.Empty), -1, CommandBehaviour.None);
				Commands.RegisterCommandHandlers(name, "Standard", execute, update);
				bars.AddBarControl(CommandBarControlType.Menu, name, "Standard", bar, position, null);
			}
			Add("OpenFile", StringsRes.CommandOpenFile, "CRFileMenu", 100, (ICommand c, ref CommandStatus s, object p) => Form.OpenFile());
			// Save and Close take HasActiveDocument as their update handler, so they are disabled
			// when no document is active.
			Add("Save", StringsRes.CommandSave, "CRFileMenu", 200, (ICommand c, ref CommandStatus s, object p) => SaveActive(), HasActiveDocument);
			Add("Close", StringsRes.CommandClose, "CRFileMenu", 300, (ICommand c, ref CommandStatus s, object p) => CloseActive(), HasActiveDocument);
			Add("Exit", StringsRes.CommandExit, "CRFileMenu", 9000, (ICommand c, ref CommandStatus s, object p) => Form.Close());
			Add("Options", StringsRes.CommandOptions, "CRToolsMenu", 9000, (ICommand c, ref CommandStatus s, object p) => Form.ShowOptions());
			Add("About", StringsRes.CommandAbout, "CRHelpMenu", 9000, (ICommand c, ref CommandStatus s, object p) => Form.ShowAbout());
		}

		private void HasActiveDocument(ICommand command, ref CommandStatus status, object parameter)
		{
			// Uses Form?. because update handlers can run before Start has created the form.
			command.Enabled = Form?.ActiveDocument != null;
			status = CommandStatus.ExecuteSucceeded;
		}

		private void SaveActive()
		{
			// Guards against a null document when the command is invoked while disabled.
			if (Form.ActiveDocument != null)
				ServiceManager.Documents.SaveDocument(Form.ActiveDocument);
		}

		private void CloseActive()
		{
			if (Form.ActiveDocument != null)
				ServiceManager.Documents.CloseDocument(Form.ActiveDocument, SaveOptions.PromptSave);
		}

		/// <summary>
		/// Looked up afresh on each access; null when the group is missing or of another type.
		/// </summary>
		private RestoreDocumentsOptionGroup RestoreOptions => Options.GetGroup("RestoreDocuments") as RestoreDocumentsOptionGroup;

		private bool IsRestorable(string fileName)
		{
			var types = (RestoreOptions?.RestorableFileTypes ?? string.Empty).Split('|');
			// The extension is compared without its dot and ignoring case. For example, types
			// "sql|dgen" and the file "b.SQL" give "SQL", which matches.
			return types.Contains(Path.GetExtension(fileName).TrimStart('.'), StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Reopens the files that were open at the last exit, when the options ask for it.
		/// </summary>
		private void RestoreDocuments()
		{
			var options = RestoreOptions;
			// Does nothing when the group is missing, the option is off or no paths were stored.
			if (options == null || !options.RestoreOpenDocuments || string.IsNullOrEmpty(options.OpenDocuments))
				return;
			IDocument last = null;
			// Paths are separated by "|"; files that no longer exist or have a non-restorable type
			// are skipped without notice.
			foreach (var file in options.OpenDocuments.Split('|').Where(f => File.Exists(f) && IsRestorable(f)))
			{
				try
				{
					last = ServiceManager.Documents.OpenDocument(file);
				}
				catch (Exception e)
				{
					// A failing file is only traced, and the remaining files are still opened.
					Devart.Shell.Common.Tracer.WriteInfoLine("Cannot restore " + file + ": " + e.Message);
				}
			}
			// A non-null last means at least one file opened. Unless the options ask to keep the
			// last opened window active, the first window is activated.
			if (last != null && !options.ActivateLastActiveWindow)
				Form.ActivateFirstWindow();
		}

		/// <summary>
		/// Remembers the open files for the next start.
		/// </summary>
		public void RememberOpenDocuments()
		{
			// Only writes the value into the option group. It must run before Dispose or an OK in
			// the options dialog saves the options, or the list is not stored.
			if (RestoreOptions != null)
				RestoreOptions.OpenDocuments = string.Join("|", ServiceManager.Documents.OpenDocuments
					.Where(d => !d.IsNew && IsRestorable(d.FileName)).Select(d => d.FileName));
		}

		public void Dispose()
		{
			// A null Loader means Start never ran or Dispose already ran, so a second call does
			// nothing.
			if (Loader == null)
				return;
			Loader.DetachAll();
			Options.Save();
			Loader = null;
		}
	}
}
