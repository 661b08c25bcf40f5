/*
 * Runs the shell's main window. Menus and toolbars are built from the command bars, and every item
 * they create is kept in commandItems. An idle handler, limited to one pass per 200 ms, and each
 * tab change rerun UpdateCommands, which copies each command's state onto its item. One TabControl
 * holds both document pages, tagged with their document, and tool-window pages, named by id.
 * Closing the form remembers the open documents and then closes them, and any refused save cancels
 * the close.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Devart.DbForge.Shell.StartPage.Model;
using Devart.Shell;
using Devart.Shell.Core.Interfaces.Services.Command;

namespace Devart.DbForge.Shell.Core
{
	/// <summary>
	/// The main window: menus and toolbars from the command bars, a tab for each tool window and
	/// document; an idle update pass sets each command's Enabled and Visible.
	/// </summary>
	public class MainForm : Form, IWindowService
	{
		private readonly ShellHost host;
		/// <summary>
		/// Document pages are found by Tag and tool-window pages by Name, so the two kinds can
		/// share this control.
		/// </summary>
		private readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };
		private readonly List<ToolStripItem> commandItems = new List<ToolStripItem>();

		public MainForm(ShellHost host)
		{
			this.host = host;
			Text = host.ProductInfo.GetString("ProductName");
			Icon = host.ProductInfo.Icon ?? Icon;
			Size = new Size(1024, 720);
			StartPosition = FormStartPosition.CenterScreen;
			// Docking lays out the last-added control first: adding the tabs first and the menu
			// last puts the menu at the very top, the toolbars under it, and lets the tabs fill
			// the rest.
			Controls.Add(tabs);
			foreach (var bar in ServiceManager.CommandBars.Bars.Where(b => b.IsToolbar))
				Controls.Add(BuildToolbar(bar));
			var menu = new MenuStrip { Name = "MainMenu" };
			foreach (var bar in ServiceManager.CommandBars.Bars.Where(b => !b.IsToolbar))
			{
				var item = new ToolStripMenuItem(bar.Caption) { Name = bar.Id };
				foreach (var control in ServiceManager.CommandBars.GetControls(bar.Id))
					item.DropDownItems.Add(CreateItem(control, new ToolStripMenuItem()));
				menu.Items.Add(item);
			}
			Controls.Add(menu);
			MainMenuStrip = menu;
			// Changing tabs changes ActiveDocument, so command states are refreshed at once
			// instead of waiting for the next idle pass.
			tabs.SelectedIndexChanged += (s, e) => UpdateCommands();
			// Application.Idle is a static event, so the handler is removed in Dispose; otherwise
			// it would keep the form alive.
			Application.Idle += OnIdle;
			UpdateCommands();
		}

		public MenuStrip Menu => MainMenuStrip;

		private ToolStrip BuildToolbar(CommandBar bar)
		{
			var toolbar = new ToolStrip { Name = bar.Id };
			foreach (var control in ServiceManager.CommandBars.GetControls(bar.Id))
			{
				var button = CreateItem(control, new ToolStripButton());
				// Controls flagged ShowInText show their caption beside the image; all other
				// toolbar buttons show the image only.
				button.DisplayStyle = (control.Flags & CommandBarItemFlags.ShowInText) != 0 ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Image;
				button.Image = CommandLinkModel.CreateImage(control.Position);
				toolbar.Items.Add(button);
			}
			return toolbar;
		}

		private ToolStripItem CreateItem(CommandBarControl control, ToolStripItem item)
		{
			var command = host.Commands.GetCommand(control.Command, control.Group);
			// The name "group.command" is the key that FindItem matches.
			item.Name = control.Group + "." + control.Command;
			item.Text = command.Text;
			item.ToolTipText = command.ToolTip;
			item.Tag = command;
			item.Click += (s, e) => host.Commands.InvokeCommand(command.Name, command.Group);
			commandItems.Add(item);
			return item;
		}

		private DateTime lastUpdate;

		private void OnIdle(object sender, EventArgs e)
		{
			// lastUpdate starts at DateTime.MinValue, so the first idle event runs a pass. After
			// that, idle events within 200 ms are skipped: one arriving 150 ms after the last pass
			// returns, one at 250 ms runs.
			if ((DateTime.Now - lastUpdate).TotalMilliseconds < 200)
				return;
			lastUpdate = DateTime.Now;
			UpdateCommands();
		}

		/// <summary>
		/// The update pass: asks the filters and handlers of every command shown in a menu or toolbar.
		/// </summary>
		public void UpdateCommands()
		{
			foreach (var item in commandItems)
			{
				var command = (ICommand)item.Tag;
				// UpdateCommand refreshes the command's own state before it is copied onto the
				// item.
				host.Commands.UpdateCommand(command);
				item.Enabled = command.Enabled;
				item.Visible = command.Visible;
				item.Text = command.Text;
				if (item is ToolStripMenuItem menuItem)
					menuItem.Checked = command.Checked;
			}
		}

		public ToolStripItem FindItem(string group, string name) => commandItems.FirstOrDefault(i => i.Name == group + "." + name);

		public TabControl Tabs => tabs;

		public IDocument ActiveDocument => tabs.SelectedTab?.Tag as IDocument;

		public void CreateDocumentWindow(IDocument document)
		{
			// A document keeps a single tab: opening it again only selects the existing page.
			var page = tabs.TabPages.Cast<TabPage>().FirstOrDefault(p => p.Tag == document);
			if (page == null)
			{
				page = new TabPage(document.Name) { Tag = document };
				var view = document.CreateView();
				view.Dock = DockStyle.Fill;
				page.Controls.Add(view);
				// The tab title gains " *" while the document is modified and loses it once the
				// document is saved.
				document.ModifiedChanged += (s, e) => page.Text = document.Name + (document.Modified ? " *" : string.Empty);
				tabs.TabPages.Add(page);
				if (!ServiceManager.Documents.OpenDocuments.Contains(document))
					ServiceManager.Documents.OpenDocuments.Add(document);
			}
			tabs.SelectedTab = page;
		}

		public void CloseDocumentWindow(IDocument document)
		{
			var page = tabs.TabPages.Cast<TabPage>().FirstOrDefault(p => p.Tag == document);
			if (page != null)
			{
				if (tabs.SelectedTab == page && tabs.TabCount > 1)
					tabs.SelectedIndex = tabs.TabPages.IndexOf(page) == 0 ? 1 : tabs.TabPages.IndexOf(page) - 1;
				tabs.TabPages.Remove(page);
				// Disposing the page also disposes the document view it contains.
				page.Dispose();
			}
		}

		public void ActivateFirstWindow()
		{
			if (tabs.TabCount > 0)
				tabs.SelectedIndex = 0;
		}

		/// <summary>
		/// Shows a tool window of a loaded part by its id, creating it the first time.
		/// </summary>
		public void ShowToolWindow(string id)
		{
			var page = tabs.TabPages.Cast<TabPage>().FirstOrDefault(p => p.Name == id);
			if (page == null)
			{
				// First throws InvalidOperationException if no loaded tool window carries this id.
				// The true argument lets a non-public constructor be used.
				var type = host.Loader.ToolWindows.First(t => t.GetCustomAttribute<ToolWindowAttribute>().Id == id);
				var control = (Control)Activator.CreateInstance(type, true);
				control.Dock = DockStyle.Fill;
				page = new TabPage(type.GetCustomAttribute<ToolWindowAttribute>().GetCaption()) { Name = id };
				page.Controls.Add(control);
				tabs.TabPages.Add(page);
			}
			tabs.SelectedTab = page;
		}

		public void OpenFile()
		{
			using (var dialog = new OpenFileDialog { Filter = ServiceManager.Documents.GetFilter(FilterUsages.Open) })
				if (dialog.ShowDialog(this) == DialogResult.OK)
					ServiceManager.Documents.OpenDocument(dialog.FileName);
		}

		public void ShowOptions()
		{
			using (var form = new OptionsForm(host.Options))
				form.ShowDialog(this);
		}

		public void ShowAbout()
		{
			using (var form = new AboutForm(host.ProductInfo))
				form.ShowDialog(this);
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// The open documents are recorded before they are closed, so the list is still
			// complete.
			host.RememberOpenDocuments();
			// The list is copied because closing removes documents from the collection. If one
			// close is refused, closing stops, but documents closed earlier stay closed.
			foreach (var document in ServiceManager.Documents.OpenDocuments.ToList())
				if (!ServiceManager.Documents.CloseDocument(document, SaveOptions.PromptSave))
				{
					e.Cancel = true;
					return;
				}
			base.OnFormClosing(e);
		}

		protected override void Dispose(bool disposing)
		{
			Application.Idle -= OnIdle;
			base.Dispose(disposing);
		}
	}
}
