/*
 * Two fixed-size WinForms dialogs, each built entirely in its constructor from top-down flow
 * panels. One is the start-up notice that offers activation when there is no licence. The other is
 * the activation dialog, which shows the machine's hardware id, takes a key and displays whatever
 * text ActivateCommand.Activate returns. The notice opens the activation dialog modally through
 * ActivateCommand.Execute and closes itself only if the product reports a licence afterwards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Devart.DbForge.Core;
using Devart.Shell;
using Devart.Shell.Properties;

namespace Devart.DbForge.Trial
{
	/// <summary>
	/// Shown at start when no licence was found; offers Activate Product.
	/// </summary>
	public class LicenseNoticeForm : Form
	{
		public LicenseNoticeForm(IProductInfo productInfo)
		{
			Text = productInfo.GetString("ProductName") + " - " + LicensingSR.LicenseCaption;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(440, 85);
			ShowInTaskbar = false;
			var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(10) };
			// A maximum width of 410 with height 0 lets the label wrap at 410 pixels and grow
			// downward, within the 440-pixel client width less 10 pixels of padding on each side.
			panel.Controls.Add(new Label { Text = LicensingSR.NotLicensedNotice, MaximumSize = new Size(410, 0), AutoSize = true });
			var buttons = new FlowLayoutPanel { AutoSize = true };
			var activate = new Button { Name = "Activate", Text = SR.ActivateProductCommandText, AutoSize = true };
			// Execute blocks until the activation dialog closes, so the Licensed check below sees
			// the state that ActivateCommand.Revalidate left after any activation attempt.
			activate.Click += (s, e) =>
			{
				new ActivateCommand().Execute(productInfo);
				if ((productInfo as ILicenseInfo)?.Licensed == true)
					Close();
			};
			// The shared Close text carries an '&' access-key marker, which is stripped here.
			var close = new Button { Text = StringsRes.CommandClose.Replace("&", string.Empty), DialogResult = DialogResult.Cancel };
			close.Click += (s, e) => Close();
			buttons.Controls.AddRange(new Control[] { activate, close });
			panel.Controls.Add(buttons);
			Controls.Add(panel);
			// Enter triggers activation and Esc closes the notice.
			AcceptButton = activate;
			CancelButton = close;
		}
	}

	/// <summary>
	/// The hardware id (or that it is unavailable), a key field, and the answer of the activation.
	/// </summary>
	public class ActivationForm : Form
	{
		public ActivationForm(ActivateCommand command, IProductInfo productInfo)
		{
			Text = SR.ActivateProductCommandText.TrimEnd('.');
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(460, 165);
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			// ProgramLicenseInfo returns "" when the id cannot be formed, and a product without
			// ILicenseInfo gives null; both show the unavailable text.
			var hardwareId = (productInfo as ILicenseInfo)?.HardwareId;
			var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(10) };
			panel.Controls.Add(new Label { Text = LicensingSR.HardwareId, AutoSize = true });
			panel.Controls.Add(new TextBox { Name = "HardwareId", ReadOnly = true, Width = 430,
				Text = string.IsNullOrEmpty(hardwareId) ? LicensingSR.HardwareIdUnavailable : hardwareId });
			panel.Controls.Add(new Label { Text = LicensingSR.ActivationKey, AutoSize = true });
			var key = new TextBox { Name = "Key", Width = 430 };
			panel.Controls.Add(key);
			var answer = new Label { Name = "Answer", MaximumSize = new Size(430, 0), AutoSize = true };
			var buttons = new FlowLayoutPanel { AutoSize = true };
			// The button reuses the form caption, the activate command text without its trailing
			// dots.
			var activate = new Button { Text = Text, AutoSize = true };
			activate.Click += (s, e) =>
			{
				// Activate runs on the UI thread and may wait on the activation service, so a wait
				// cursor is shown until its answer text comes back.
				Cursor = Cursors.WaitCursor;
				answer.Text = command.Activate(productInfo, key.Text);
				Cursor = Cursors.Default;
			};
			var close = new Button { Text = StringsRes.CommandClose.Replace("&", string.Empty), DialogResult = DialogResult.Cancel };
			buttons.Controls.AddRange(new Control[] { activate, close });
			panel.Controls.Add(buttons);
			// Added after the buttons, so the answer appears below them.
			panel.Controls.Add(answer);
			Controls.Add(panel);
			AcceptButton = activate;
			CancelButton = close;
			ActiveControl = key;
		}
	}
}
