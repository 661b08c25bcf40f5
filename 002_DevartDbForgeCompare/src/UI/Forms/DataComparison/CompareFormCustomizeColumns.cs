/*
 * Provides a column chooser for comparison grids. It lists only columns whose caption equals a
 * fixed marker string, each holding a source/target column pair in its Tag. Each ColumnItem ties
 * one checkbox to that pair: both-sides items toggle the marker column and both paired columns,
 * while single-side items toggle only the chosen side. ApplyChanges writes the checkbox states
 * back and restores the column order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using Devart.DbForge;
using Devart.Shell.Controls;

namespace Devart.DbForge.Compare.UI.Forms.DataComparison
{
	internal class CompareFormCustomizeColumns : FormCustomizeColumns
	{
		public CompareFormCustomizeColumns(ColumnView view, bool fill, bool singleSide, ComparisonState side) : base(view, fill)
		{
			this.singleSide = singleSide;
			this.side = side;
		}

		/// <summary>
		/// With rebuild false the list is restored from the items cached by the last full rebuild, so
		/// a full rebuild must run first or cachedItems is still null.
		/// </summary>
		protected override void FillItems(bool rebuild)
		{
			base.CheckedColumns.Items.Clear();
			if (rebuild)
			{
				List<CompareFormCustomizeColumns.ColumnItem> hiddenItems = new List<CompareFormCustomizeColumns.ColumnItem>(base.View.Columns.Count);
				int i = 0;
				// The bound is one less than the column count, so the last column is never
				// examined.
				while (i < base.View.Columns.Count - 1)
				{
					GridColumn gridColumn = base.View.Columns[i];
					// Only columns carrying this exact caption are wrapped, because the item
					// constructors require the pair array in Tag.
					if (gridColumn.Caption == "90bdf650-6bb8-425d-9e61-b5f89825b137")
					{
						CompareFormCustomizeColumns.ColumnItem columnItem = (!this.singleSide) ? (CompareFormCustomizeColumns.ColumnItem)new CompareFormCustomizeColumns.BothSidesColumnItem(gridColumn) : new CompareFormCustomizeColumns.SingleSideColumnItem(gridColumn, this.side);
						if (columnItem.Visible)
						{
							base.CheckedColumns.Items.Add(columnItem, columnItem.Visible);
						}
						else
						{
							hiddenItems.Add(columnItem);
						}
					}
					i++;
				}
				// Hidden items are appended after all visible ones, keeping their relative order.
				foreach (CompareFormCustomizeColumns.ColumnItem hiddenItem in hiddenItems)
				{
					base.CheckedColumns.Items.Add(hiddenItem, hiddenItem.Visible);
				}
				this.cachedItems = base.CheckedColumns.Items.ToArray<CheckedListBoxItem>();
				return;
			}
			base.CheckedColumns.Items.AddRange(this.cachedItems);
		}

		protected override void ApplyChanges()
		{
			// BeginUpdate batches the visibility and index changes, and the finally block ensures
			// EndUpdate runs even if one of them throws.
			base.View.BeginUpdate();
			try
			{
				foreach (CheckedListBoxItem checkedListBoxItem in base.CheckedColumns.Items)
				{
					((CompareFormCustomizeColumns.ColumnItem)checkedListBoxItem.Value).SetVisible(checkedListBoxItem.CheckState == CheckState.Checked);
				}
				int i = 0;
				while (i < base.View.Columns.Count - 1)
				{
					GridColumn gridColumn = base.View.Columns[i];
					// A visible column whose absolute index is 3 but is shown at position 1 is
					// moved back to position 3.
					if (gridColumn.Visible && (gridColumn.AbsoluteIndex != gridColumn.VisibleIndex))
					{
						gridColumn.VisibleIndex = gridColumn.AbsoluteIndex;
					}
					i++;
				}
			}
			finally
			{
				base.View.EndUpdate();
			}
		}

		private readonly bool singleSide;

		private readonly ComparisonState side;

		private CheckedListBoxItem[] cachedItems;

		private abstract class ColumnItem
		{
			/// <summary>
			/// Visibility is read from the marker column the item wraps, not from the paired
			/// columns.
			/// </summary>
			public bool Visible
			{
				get
				{
					return this.GetColumn().Visible;
				}
			}

			protected ColumnItem(GridColumn column)
			{
				this.column = column;
			}

			public abstract void SetVisible(bool visible);

			protected GridColumn GetColumn()
			{
				return this.column;
			}

			private readonly GridColumn column;
		}

		private class BothSidesColumnItem : CompareFormCustomizeColumns.ColumnItem
		{
			public BothSidesColumnItem(GridColumn column) : base(column)
			{
				// Tag must hold a GridColumn array with source at index 0 and target at index 1;
				// otherwise the cast or indexing throws.
				GridColumn[] pair = (GridColumn[])column.Tag;
				this.sourceColumn = pair[0];
				this.targetColumn = pair[1];
				this.caption = this.sourceColumn.FieldName + " | " + this.targetColumn.FieldName;
			}

			public override void SetVisible(bool visible)
			{
				base.GetColumn().Visible = (this.sourceColumn.Visible = (this.targetColumn.Visible = visible));
			}

			public override string ToString()
			{
				return this.caption;
			}

			private GridColumn sourceColumn;

			private GridColumn targetColumn;

			private string caption;
		}

		private class SingleSideColumnItem : CompareFormCustomizeColumns.ColumnItem
		{
			public SingleSideColumnItem(GridColumn column, ComparisonState comparisonState) : base(column)
			{
				GridColumn[] pair = (GridColumn[])column.Tag;
				this.sideColumn = ((comparisonState == ComparisonState.Source) ? pair[0] : pair[1]);
				GridColumn otherColumn = (comparisonState == ComparisonState.Source) ? pair[1] : pair[0];
				// Equals is case-sensitive, so a source-side item with source field "Id" and
				// target field "ID" shows "Id / ID", while equal names show once.
				this.caption = (this.sideColumn.FieldName.Equals(otherColumn.FieldName) ? this.sideColumn.FieldName : (this.sideColumn.FieldName + " / " + otherColumn.FieldName));
			}

			public override void SetVisible(bool visible)
			{
				// The opposite side's column is left unchanged, and only the marker column and
				// this side's column are toggled.
				base.GetColumn().Visible = (this.sideColumn.Visible = visible);
			}

			public override string ToString()
			{
				return this.caption;
			}

			private GridColumn sideColumn;

			private string caption;
		}
	}
}
