/*
 * Tests that start the program's shell in-process and check its main window, start page links,
 * About box, option persistence and localization. StartedShell gives each test a fresh ShellHost
 * and main form, disposing both at the end of the using block. RecordingCommands stands in as the
 * command service for one test, so the last command asked for can be checked while the earlier
 * service still runs it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Devart.DbForge;
using Devart.DbForge.Shell.Core;
using Devart.DbForge.Shell.StartPage.Model;
using Devart.Shell;
using Devart.Shell.Core.Interfaces.Services.Command;
using Devart.Shell.Integration;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Starts the program's shell as Main does, with its options in a file of its own.
	/// </summary>
	public sealed class StartedShell : IDisposable
	{
		public StartedShell(string optionsFile = null)
		{
			// A null argument yields a new unique file in the temp folder, so each default shell
			// starts without saved options. Passing an existing path reuses it, as the persistence
			// test does for its second start.
			OptionsFile = optionsFile ?? Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
			Host = new ShellHost(OptionsFile);
			Form = Host.Start();
		}

		public string OptionsFile { get; }
		public ShellHost Host { get; }
		public MainForm Form { get; }

		public void Dispose()
		{
			Host.Dispose();
			Form.Dispose();
		}
	}

	/// <summary>
	/// Records the commands that the program asks the command service to run, then passes them on.
	/// </summary>
	internal class RecordingCommands : ICommandService
	{
		/// <summary>
		/// Captured when the object is built, so it must be created before it is registered as the
		/// command service, or it would forward to itself.
		/// </summary>
		private readonly ICommandService inner = ServiceManager.Commands;
		/// <summary>
		/// Holds only the last invocation, as "group/name", and stays null until the first call.
		/// </summary>
		public string Invoked;

		public void AddCommandsFilter(ICommandTarget filter) => inner.AddCommandsFilter(filter);
		public ICommand GetCommand(string name, string group) => inner.GetCommand(name, group);
		public void UpdateCommand(ICommand command) => inner.UpdateCommand(command);

		public bool InvokeCommand(string name, string group, object parameter = null)
		{
			// Recorded before forwarding, so the name is kept even when the inner service runs
			// nothing.
			Invoked = group + "/" + name;
			return inner.InvokeCommand(name, group, parameter);
		}
	}

	public class ShellStartTests
	{
		[Fact]
		public void StartBuildsMainWindowWithMenusToolbarAndCommandBars()
		{
			using (var shell = new StartedShell())
			{
				var form = shell.Form;
				Assert.Equal(shell.Host.ProductInfo.GetString("ProductName"), form.Text);
				Assert.Equal(new[] { "CRFileMenu", "CRDatabaseMenu", "TasksMenu", "CRToolsMenu", "CRHelpMenu" },
					form.Menu.Items.Cast<ToolStripItem>().Select(i => i.Name));
				var database = (ToolStripMenuItem)form.Menu.Items["CRDatabaseMenu"];
				Assert.Contains(database.DropDownItems.Cast<ToolStripItem>(), i => i.Name == "ScriptExecution.ExecuteScript");
				var tasks = (ToolStripMenuItem)form.Menu.Items["TasksMenu"];
				Assert.Contains(tasks.DropDownItems.Cast<ToolStripItem>(), i => i.Name == "Database.CreateScriptsFolderMenu");
				var toolbar = form.Controls.OfType<ToolStrip>().Single(t => t.Name == "ToolbarStandard");
				Assert.Equal(ToolStripItemDisplayStyle.ImageAndText, toolbar.Items["ScriptExecution.ExecuteScript"].DisplayStyle);
				Assert.Equal(StudioSR.StartPageCaption, form.Tabs.TabPages[0].Text);
			}
		}

		[Fact]
		public void StartPageLinksRunTheirCommandsThroughTheCommandService()
		{
			using (var shell = new StartedShell())
			{
				var filter = new RecordingCommands();
				// From here on, command invocations reach the recorder, which passes them to the
				// service registered before it.
				ServiceManager.AddService<ICommandService>(filter);
				var links = shell.Form.Tabs.TabPages[0].Controls.Find("liOpen", true);
				var link = (LinkLabel)Assert.Single(links);
				// OnLinkClicked is not public, so reflection raises a click on the label's first
				// link as a user click would.
				typeof(LinkLabel).GetMethod("OnLinkClicked", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
					.Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
				Assert.Equal("DataGenerator/OpenFile", filter.Invoked);
				// Without a licence the check greys every command, so the service runs none.
				Assert.False(CommandLinkModel.CreateExecuteScriptCommand().Execute());
				Assert.Equal("ScriptExecution/ExecuteScript", filter.Invoked);
			}
		}

		[Fact]
		public void AboutShowsProductFactsAndDrawsTheLogoInTheEditionColour()
		{
			using (var shell = new StartedShell())
			using (var about = new AboutForm(shell.Host.ProductInfo))
			{
				Assert.Equal(shell.Host.ProductInfo.GetString("ProductName"), about.Info[0]);
				Assert.Contains("1.0.0.0", about.Info[1]);
				Assert.EndsWith("Express", about.Info[2]);
				Assert.Contains(DateTime.Now.Year.ToString(), about.Info[3]);
				var logo = (Bitmap)about.LogoImage;
				// The pixel at (30, 40) must equal the skin's brand orange exactly, compared as
				// ARGB values.
				Assert.Equal(ServiceManager.VisualStyle.GetColor(SkinColors.Color_BrandOrange).ToArgb(), logo.GetPixel(30, 40).ToArgb());
			}
		}

		[Fact]
		public void ChangedOptionIsSavedAndReadBackAtTheNextStart()
		{
			string file;
			using (var shell = new StartedShell())
			{
				// The path is kept so the second start reads the same file after this shell is
				// disposed.
				file = shell.OptionsFile;
				var group = (RestoreDocumentsOptionGroup)ServiceManager.Options.GetGroup("RestoreDocuments");
				Assert.Equal("DataGeneratorRestoreDocumentsOptionGroup", group.GetType().Name);
				Assert.True(group.RestoreOpenDocuments);
				Assert.False(group.ActivateLastActiveWindow);
				Assert.Equal("sql|xml|txt|dgen", group.RestorableFileTypes);
				// Changed from its default of true, so reading false at the next start shows the
				// value came from the file.
				ServiceManager.Options.SetValue("RestoreDocuments", "RestoreOpenDocuments", false);
			}
			using (var shell = new StartedShell(file))
				Assert.Equal(false, ServiceManager.Options.GetValue("RestoreDocuments", "RestoreOpenDocuments"));
		}

		[Fact]
		public void LocalizeSwitchesEveryResourceClassToTheCulture()
		{
			using (var shell = new StartedShell())
			{
				var english = StudioSR.StartPageCaption;
				// The finally block switches back to en-US even when an assertion fails, because
				// StudioSR's text is read through static members.
				try
				{
					shell.Host.Localize(ShellHost.GetPartAssemblies(), "ru-RU");
					Assert.Equal("Начальная страница", StudioSR.StartPageCaption);
					Assert.Equal("Версия", Devart.Shell.Properties.GlossaryRes.Version);
				}
				finally
				{
					shell.Host.Localize(ShellHost.GetPartAssemblies(), "en-US");
				}
				// Switching back must restore the English text captured before the switch.
				Assert.Equal(english, StudioSR.StartPageCaption);
			}
		}
	}
}
