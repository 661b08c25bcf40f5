/*
 * Lists a grid view's columns as check boxes, each checked when its column is visible, and on OK
 * shows or hides each grid column to match its check box.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;

namespace Devart.Shell.Controls
{
	/// <summary>
	/// Lists a grid's columns with check boxes; OK applies the checked state.
	/// </summary>
	public class FormCustomizeColumns : Form
	{
		public FormCustomizeColumns(ColumnView view, bool fill)
		{
			View = view;
			Text = "Customize Columns";
			Size = new System.Drawing.Size(360, 420);
			CheckedColumns = new CheckedListBoxControl { Dock = DockStyle.Fill };
			var ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
			ok.Click += (s, e) => ApplyChanges();
			Controls.Add(CheckedColumns);
			Controls.Add(ok);
			AcceptButton = ok;
		}

		protected override void OnLoad(System.EventArgs e)
		{
			// The list is filled when the form loads, so it shows which columns are visible at the
			// moment the dialog opens.
			FillItems(true);
			base.OnLoad(e);
		}

		protected ColumnView View { get; }

		protected CheckedListBoxControl CheckedColumns { get; }

		protected virtual void FillItems(bool rebuild)
		{
			CheckedColumns.Items.Clear();
			foreach (var column in View.Columns)
				CheckedColumns.Items.Add(column, column.Visible);
		}

		protected virtual void ApplyChanges()
		{
			// Only items whose value is a grid column are changed; an indeterminate check state
			// counts as hidden.
			foreach (var item in CheckedColumns.Items)
				if (item.Value is DevExpress.XtraGrid.Columns.GridColumn column)
					column.Visible = item.CheckState == CheckState.Checked;
		}
	}
}
