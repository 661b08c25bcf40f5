/*
 * Hosts a step-by-step wizard whose subclass registers page types in RegisterPages. Each page is
 * created on first need through Activator, with the wizard as its constructor argument. Navigation
 * follows the order of registration and asks CanShowPage which pages to skip. The current page's
 * state is saved before moving, and a page's state is loaded each time it is shown. Finish saves
 * and checks the current page, then creates, loads, saves and checks each page not yet created
 * that may be shown, and runs DoExecuteInternal; AfterWork is called whether that succeeds or
 * throws. Start must run before navigating so that the pages exist, and Run calls it before
 * showing the form modally.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.UI;

namespace Devart.DbForge.Wizards
{
	/// <summary>
	/// The form that hosts a wizard's pages: Back, Next, Finish, Cancel, Save and an optional Action
	/// button; Finish runs DoExecuteInternal and AfterWork.
	/// </summary>
	public abstract class DbForgeWizard : Form, IWizard
	{
		/// <summary>
		/// Registration record for one page; Page stays null until the page is shown, asked for, or
		/// needed by Finish, and Reload asks the next LoadState to reload.
		/// </summary>
		private class PageInfo
		{
			public Type Type;
			public string Id, Caption, Description, HelpKeyword;
			public WizardPage Page;
			public bool Reload;
		}

		private readonly List<PageInfo> pages = new List<PageInfo>();
		/// <summary>
		/// Keyed by WizardButtons; the None key holds the command-line button, which the
		/// constructor creates apart from the loop over the other buttons.
		/// </summary>
		private readonly Dictionary<WizardButtons, Button> buttons = new Dictionary<WizardButtons, Button>();
		private readonly Panel pagePanel = new Panel { Dock = DockStyle.Fill };
		private readonly Label header = new Label { Dock = DockStyle.Top, Height = 48, Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) };
		private PageInfo current;
		private bool started;
		/// <summary>
		/// When set before Start, replaces the caption of the Finish button.
		/// </summary>
		protected string actionText;

		protected DbForgeWizard(IIocContainer container)
		{
			Container = container;
			Size = new Size(760, 560);
			StartPosition = FormStartPosition.CenterParent;
			var bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft };
			var commandLine = new Button { Text = "Save Command Line...", AutoSize = true, Visible = false };
			commandLine.Click += (s, e) =>
			{
				// The command line is built from the stored page values, so the current page's go first.
				current?.Page.SaveState();
				SaveAsCommandLine();
			};
			buttons[WizardButtons.None] = commandLine;
			// The bar flows right to left, so Cancel ends up rightmost and the command-line
			// button, added last, ends up leftmost.
			foreach (var b in new[] { WizardButtons.Cancel, WizardButtons.Finish, WizardButtons.Next, WizardButtons.Back, WizardButtons.Save, WizardButtons.Action })
			{
				// Action stays hidden until Start learns from GetButtonText whether the subclass
				// offers it.
				var button = new Button { Text = b.ToString(), AutoSize = true, Visible = b != WizardButtons.Action };
				button.Click += (s, e) => OnButton(b);
				buttons[b] = button;
				bar.Controls.Add(button);
			}
			bar.Controls.Add(commandLine);
			Controls.Add(pagePanel);
			Controls.Add(header);
			Controls.Add(bar);
		}

		public IIocContainer Container { get; }

		public IWin32Window Window => this;

		public string Caption { get => Text; set => Text = value; }

		public int HeaderImageId { get; set; }

		public Point MinimalSizeCorrection { get; set; }

		public bool Modified { get; protected set; }

		public bool ImmediateExecution { get; set; }

		public WizardPage CurrentPage => current?.Page;

		public string CurrentPageId => current?.Id;

		public virtual bool Sizable => false;

		public virtual bool IsNavigationSupported => false;

		protected virtual bool AllowSaveDocument => false;

		protected virtual bool AllowSaveToCommandLine => false;

		public virtual void SaveAsCommandLine()
		{
		}

		/// <summary>
		/// Only Caption is supported here, and SetProperty ignores every other name.
		/// </summary>
		public virtual bool IsPropertySupported(string propertyName) => propertyName == nameof(Caption);

		public virtual void SetProperty(string propertyName, object value)
		{
			if (propertyName == nameof(Caption))
				Caption = (string)value;
		}

		protected abstract void RegisterPages();

		protected void RegisterPage(Type pageType, string id, string caption, string description, string helpKeyword)
		{
			pages.Add(new PageInfo { Type = pageType, Id = id, Caption = caption, Description = description, HelpKeyword = helpKeyword });
		}

		/// <summary>
		/// The page is loaded again the next time it is shown; an id that no page has is ignored.
		/// </summary>
		protected void ForcePagesReload(string pageId)
		{
			var info = pages.FirstOrDefault(p => p.Id == pageId);
			if (info != null)
				info.Reload = true;
		}

		/// <summary>
		/// Creates the page the first time it is asked for; an unknown id gives null.
		/// </summary>
		protected WizardPage GetPage(string id) => Create(pages.FirstOrDefault(p => p.Id == id));

		private WizardPage Create(PageInfo info)
		{
			if (info != null && info.Page == null)
			{
				// The page type needs a public constructor that accepts this wizard as its single
				// argument, or CreateInstance throws.
				info.Page = (WizardPage)Activator.CreateInstance(info.Type, this);
				info.Page.Dock = DockStyle.Fill;
			}
			return info?.Page;
		}

		protected virtual bool CanShowPage(bool forward, string currentPageId, string candidateId) => true;

		protected virtual bool IsPageValid(string pageId) => true;

		protected virtual UISequenceSteps GetUISequenceStep(string pageId) => UISequenceSteps.None;

		protected virtual void DoExecuteInternal()
		{
		}

		protected virtual void AfterWork(bool success)
		{
		}

		protected virtual void SaveDocument()
		{
		}

		protected virtual string GetButtonHint(WizardButtons wizardButton) => null;

		protected virtual string GetButtonText(WizardButtons wizardButton) => null;

		protected virtual void ButtonsChanged(WizardButtons buttons, bool enabled)
		{
		}

		protected void SetButtonsState(WizardButtons states, bool enabled)
		{
			// A mask such as Finish | Action switches both buttons in one call, and ButtonsChanged
			// then receives the whole mask.
			foreach (var pair in buttons.Where(p => (states & p.Key) != 0))
				pair.Value.Enabled = enabled;
			ButtonsChanged(states, enabled);
		}

		/// <summary>
		/// Registers the pages and shows the first one the wizard allows; the form need not be visible.
		/// </summary>
		public void Start()
		{
			// A second Start, or a Run after Start, does nothing here, so pages are registered
			// only once.
			if (started)
				return;
			started = true;
			RegisterPages();
			FormBorderStyle = Sizable ? FormBorderStyle.Sizable : FormBorderStyle.FixedDialog;
			var text = GetButtonText(WizardButtons.Action);
			buttons[WizardButtons.Action].Text = text ?? "Action";
			buttons[WizardButtons.Action].Visible = text != null;
			buttons[WizardButtons.None].Visible = AllowSaveToCommandLine;
			buttons[WizardButtons.Save].Visible = AllowSaveDocument;
			if (actionText != null)
				buttons[WizardButtons.Finish].Text = actionText;
			// Shows the first registered page that CanShowPage allows going forward from no page;
			// if none is allowed, no page is shown.
			Show(pages.FirstOrDefault(p => CanShowPage(true, null, p.Id)));
		}

		public DialogResult Run(IWin32Window owner)
		{
			Start();
			return ShowDialog(owner);
		}

		private void Show(PageInfo info)
		{
			if (info == null)
				return;
			var page = Create(info);
			current = info;
			// This show uses up the reload flag, so later visits load normally unless
			// ForcePagesReload is called again.
			page.LoadState(info.Reload);
			info.Reload = false;
			header.Text = info.Caption + Environment.NewLine + info.Description;
			pagePanel.Controls.Clear();
			pagePanel.Controls.Add(page);
			var index = pages.IndexOf(info);
			// Back is enabled only when some earlier page may be shown going backward, and Next
			// only when a later page may be shown going forward.
			SetButtonsState(WizardButtons.Back, pages.Take(index).Any(p => CanShowPage(false, info.Id, p.Id)));
			SetButtonsState(WizardButtons.Next, NextPage() != null);
			// Finish and Action are enabled on every page, wherever it stands in the order.
			SetButtonsState(WizardButtons.Finish | WizardButtons.Action, true);
		}

		/// <summary>
		/// With no current page, IndexOf returns -1, so the search starts at the first page.
		/// </summary>
		private PageInfo NextPage() => pages.Skip(pages.IndexOf(current) + 1).FirstOrDefault(p => CanShowPage(true, current?.Id, p.Id));

		/// <summary>
		/// Saves the current page and tells whether it is valid.
		/// </summary>
		protected bool SaveAndCheckPage()
		{
			if (current == null)
				return true;
			current.Page.SaveState();
			return IsPageValid(current.Id);
		}

		public bool Next()
		{
			// An invalid page stays on screen, and its state has already been saved.
			if (!SaveAndCheckPage())
				return false;
			var next = NextPage();
			Show(next);
			return next != null;
		}

		public void Back()
		{
			current?.Page.SaveState();
			// Goes to the nearest earlier page that is allowed; when there is none, Show gets null
			// and the current page stays.
			Show(pages.Take(pages.IndexOf(current)).LastOrDefault(p => CanShowPage(false, current.Id, p.Id)));
		}

		/// <summary>
		/// Checks the current page, then every page not seen yet that the wizard shows, and executes.
		/// </summary>
		public bool Finish()
		{
			if (!SaveAndCheckPage())
				return false;
			// ToList fixes the set before Create fills in Page, which the filter tests. Each page
			// is loaded without reload, saved and checked, and the first invalid page stops Finish
			// before anything is executed.
			foreach (var info in pages.Where(p => p.Page == null && CanShowPage(true, current?.Id, p.Id)).ToList())
			{
				Create(info).LoadState(false);
				info.Page.SaveState();
				if (!IsPageValid(info.Id))
					return false;
			}
			var success = false;
			try
			{
				// If this throws, AfterWork(false) still runs and the exception leaves Finish, so
				// DialogResult is not set to OK.
				DoExecuteInternal();
				success = true;
			}
			finally
			{
				AfterWork(success);
			}
			// Setting DialogResult closes a modal form; OnButton also calls Close when Finish
			// succeeds.
			DialogResult = DialogResult.OK;
			return true;
		}

		protected void Abort()
		{
			// Cancel reaches this through the virtual Abort(false), which a subclass can override
			// to change what happens on closing.
			DialogResult = DialogResult.Cancel;
			Close();
		}

		protected virtual void Abort(bool closing)
		{
			Abort();
		}

		private void OnButton(WizardButtons button)
		{
			switch (button)
			{
				case WizardButtons.Back: Back(); break;
				case WizardButtons.Next: Next(); break;
				case WizardButtons.Finish:
					if (Finish())
						Close();
					break;
				case WizardButtons.Cancel: Abort(false); break;
				case WizardButtons.Save: SaveDocument(); break;
				case WizardButtons.Action: OnAction(); break;
			}
		}

		/// <summary>
		/// The Action button of a schema comparison wizard saves its arguments file.
		/// </summary>
		protected virtual void OnAction()
		{
			// A wizard that does not implement this interface ignores the Action button; the
			// arguments file is written only when the dialog returns OK.
			if (!(this is Devart.DbForge.Compare.Wizards.ISchemaComparisonWizard wizard))
				return;
			using (var dialog = new SaveFileDialog { Filter = CompareSR.ArgumentsFileFilter })
				if (dialog.ShowDialog(this) == DialogResult.OK)
					wizard.SaveArgumentsFile(dialog.FileName);
		}
	}
}
