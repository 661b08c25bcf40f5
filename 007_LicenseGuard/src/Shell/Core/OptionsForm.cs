/*
 * Shows one property-grid page for each option group, listed by name. Groups that implement
 * ICloneable are copied when the form is built. Closing with OK saves the options and raises a
 * change notice for every group. Any other close copies those snapshots back over the live groups.
 * The grid edits whatever object GetGroup returns for the selected name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Properties;

namespace Devart.DbForge.Shell.Core
{
	/// <summary>
	/// Tools → Options: a property grid for each registered option group; OK saves the options,
	/// Cancel puts the old values back.
	/// </summary>
	public class OptionsForm : Form
	{
		private readonly OptionService options;
		/// <summary>
		/// Maps each live group to the clone taken before editing. Groups that are not ICloneable
		/// have no entry, so a non-OK close leaves their edits as they are.
		/// </summary>
		private readonly Dictionary<IOptionGroup, IOptionGroup> originals = new Dictionary<IOptionGroup, IOptionGroup>();

		public OptionsForm(OptionService options)
		{
			this.options = options;
			Text = StringsRes.OptionsCaption;
			Size = new Size(720, 480);
			StartPosition = FormStartPosition.CenterParent;
			var groups = new ListBox { Dock = DockStyle.Left, Width = 200, Name = "Groups" };
			var grid = new PropertyGrid { Dock = DockStyle.Fill, Name = "Grid", ToolbarVisible = false };
			foreach (var group in options.Groups.OrderBy(g => g.Name))
			{
				groups.Items.Add(group.Name);
				if (group is ICloneable cloneable)
					originals[group] = (IOptionGroup)cloneable.Clone();
			}
			// The list holds only names, so the group is looked up again by name on every
			// selection change.
			groups.SelectedIndexChanged += (s, e) => grid.SelectedObject = options.GetGroup((string)groups.SelectedItem);
			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Name = "OK" };
			var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			// With RightToLeft flow the first control added sits rightmost, so Cancel ends up to
			// the right of OK.
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 40 };
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(ok);
			// Docking runs in reverse order of adding: the button bar takes the full bottom width
			// first, then the list docks left, and the grid fills what remains.
			Controls.Add(grid);
			Controls.Add(groups);
			Controls.Add(buttons);
			AcceptButton = ok;
			CancelButton = cancel;
			// Setting index 0 fires SelectedIndexChanged, so the first group is shown when the
			// form opens. It is skipped when there are no groups, since index 0 would be out of
			// range.
			if (groups.Items.Count > 0)
				groups.SelectedIndex = 0;
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// Any close other than OK, including the window's close box, takes the restore branch.
			if (DialogResult == DialogResult.OK)
			{
				options.Save();
				// A notice goes out for every group, whether or not it was edited.
				foreach (var group in options.Groups)
					options.OnOptionsChanged(group.Name);
			}
			else
				foreach (var pair in originals)
					pair.Value.CopyTo(pair.Key);
			base.OnFormClosed(e);
		}
	}
}
