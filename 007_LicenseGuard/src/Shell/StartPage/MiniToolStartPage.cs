/*
 * Builds a white, scrolling page with two sections, one per model link list, shown in list order.
 * Each link is a row with its image spanning two rows, a bold link label that runs the link's
 * command, and a grey description. The description gets the minimum edition added when one is set.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Devart.DbForge.Shell.StartPage.Model;

namespace Devart.DbForge.Shell.StartPage.View
{
	/// <summary>
	/// Shows the featured and the essential links, each with its image, name and description.
	/// </summary>
	public class MiniToolStartPage : UserControl
	{
		public MiniToolStartPage(MiniToolStartPageModel model)
		{
			Dock = DockStyle.Fill;
			BackColor = Color.White;
			// Top-down flow with wrapping off and AutoScroll on gives a single column that scrolls
			// vertically.
			var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true, Padding = new Padding(24) };
			AddSection(panel, StudioSR.StartPage_Featured, model.FeaturedCommandLinks);
			AddSection(panel, StudioSR.StartPage_Essentials, model.EssentialsCommandLinks);
			Controls.Add(panel);
		}

		private static void AddSection(FlowLayoutPanel panel, string caption, IEnumerable<CommandLinkModel> links)
		{
			panel.Controls.Add(new Label { Text = caption, AutoSize = true, Font = new Font(SystemFonts.DefaultFont.FontFamily, 14, FontStyle.Bold), Margin = new Padding(0, 12, 0, 6) });
			foreach (var link in links)
			{
				var row = new TableLayoutPanel { ColumnCount = 2, RowCount = 2, AutoSize = true, Margin = new Padding(0, 4, 0, 4) };
				row.Controls.Add(new PictureBox { Image = link.Image, Size = new Size(32, 32) }, 0, 0);
				// The picture is spanned over both rows after adding it, so the name and the
				// description stack to its right.
				row.SetRowSpan(row.GetControlFromPosition(0, 0), 2);
				// The label's Name is the link's Id, so a row's label can be found by that id.
				var name = new LinkLabel { Text = link.Name, AutoSize = true, Name = link.Id, Font = new Font(SystemFonts.DefaultFont.FontFamily, 10, FontStyle.Bold) };
				// The foreach variable is fresh on each pass, so each label runs its own link; the
				// bool result is ignored.
				name.LinkClicked += (s, e) => link.Execute();
				row.Controls.Add(name, 1, 0);
				// For example, description "Fill tables" with MinEdition "Ent" shows as "Fill
				// tables (Ent)".
				var description = link.MinEdition == null ? link.Description : link.Description + " (" + link.MinEdition + ")";
				row.Controls.Add(new Label { Text = description, AutoSize = true, ForeColor = Color.DimGray }, 1, 1);
				panel.Controls.Add(row);
			}
		}
	}
}
