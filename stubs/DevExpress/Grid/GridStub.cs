// Stand-in for the DevExpress grid pieces the comparison dialogs call (ColumnView, GridColumn,
// CheckedListBoxControl): a small working replacement over WinForms DataGridView and CheckedListBox.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Columns
{
	/// <summary>
	/// A grid column over a DataGridViewColumn; its visible index is its display index among the
	/// visible columns.
	/// </summary>
	public class GridColumn
	{
		public GridColumn(DataGridViewColumn column)
		{
			Column = column;
		}

		public DataGridViewColumn Column { get; }
		public string Caption { get => Column.HeaderText; set => Column.HeaderText = value; }
		public object Tag { get => Column.Tag; set => Column.Tag = value; }
		public string FieldName { get => Column.DataPropertyName; set => Column.DataPropertyName = value; }
		public bool Visible { get => Column.Visible; set => Column.Visible = value; }
		public int AbsoluteIndex => Column.Index;

		public int VisibleIndex
		{
			get => Visible ? Column.DataGridView.Columns.Cast<DataGridViewColumn>().Count(c => c.Visible && c.DisplayIndex < Column.DisplayIndex) : -1;
			// Setting -1 goes to DataGridViewColumn.DisplayIndex, which throws on a negative
			// value, whereas in DevExpress a VisibleIndex of -1 hides the column.
			set => Column.DisplayIndex = value;
		}
	}

	public class GridColumnCollection : IEnumerable<GridColumn>
	{
		private readonly List<GridColumn> columns = new List<GridColumn>();

		public int Count => columns.Count;
		public GridColumn this[int index] => columns[index];
		public void Add(GridColumn column) => columns.Add(column);
		public IEnumerator<GridColumn> GetEnumerator() => columns.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}

namespace DevExpress.XtraGrid.Views.Base
{
	/// <summary>
	/// The columns of a DataGridView; BeginUpdate/EndUpdate suspend its layout.
	/// </summary>
	public class ColumnView
	{
		public ColumnView(DataGridView grid)
		{
			Grid = grid;
			// Columns is filled once from the grid's columns at construction, so columns added to
			// the grid later are missing, unlike a DevExpress view, whose Columns is the live set.
			foreach (DataGridViewColumn column in grid.Columns)
				Columns.Add(new GridColumn(column));
		}

		public DataGridView Grid { get; }
		public GridColumnCollection Columns { get; } = new GridColumnCollection();
		public void BeginUpdate() => Grid.SuspendLayout();
		public void EndUpdate() => Grid.ResumeLayout();
	}
}

namespace DevExpress.XtraEditors.Controls
{
	public class CheckedListBoxItem
	{
		public CheckedListBoxItem(object value, CheckState checkState)
		{
			Value = value;
			CheckState = checkState;
		}

		public object Value { get; set; }
		public CheckState CheckState { get; set; }
		public override string ToString() => Value?.ToString();
	}

	/// <summary>
	/// The items of a CheckedListBoxControl, kept in step with its list box.
	/// </summary>
	public class CheckedListBoxItemCollection : IEnumerable<CheckedListBoxItem>
	{
		private readonly CheckedListBox box;

		public CheckedListBoxItemCollection(CheckedListBox box)
		{
			this.box = box;
		}

		private IEnumerable<CheckedListBoxItem> Items => box.Items.Cast<CheckedListBoxItem>().Select((item, i) =>
		{
			item.CheckState = box.GetItemCheckState(i);
			return item;
		});

		public void Clear() => box.Items.Clear();
		public void Add(object value, bool isChecked) => box.Items.Add(new CheckedListBoxItem(value, isChecked ? CheckState.Checked : CheckState.Unchecked), isChecked);

		public void AddRange(CheckedListBoxItem[] items)
		{
			foreach (var item in items)
				box.Items.Add(item, item.CheckState);
		}

		public IEnumerator<CheckedListBoxItem> GetEnumerator() => Items.ToList().GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}

namespace DevExpress.XtraEditors
{
	public class CheckedListBoxControl : CheckedListBox
	{
		public CheckedListBoxControl()
		{
			CheckOnClick = true;
			Items = new CheckedListBoxItemCollection(this);
		}

		public new CheckedListBoxItemCollection Items { get; }
	}
}
