/*
 * Owner-drawn list box that flattens a tree of ICategoryListBoxItem objects into its Items,
 * putting each parent straight before its SubItems. Setting DataSource rebuilds the rows. Each
 * row's item supplies its own height when measured and paints itself when drawn. A click goes to
 * the item under the pointer; when the item returns true, the whole list is rebuilt from the tree.
 * A selection change repaints only the old and the new selected row, which _lastSelectedIndex
 * tracks between calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Lorlatra.Windows.Forms
{
    public class CategoryListBox : ListBox
    {
        /// <summary>
        /// Roots of the tree; Items holds the flattened copy built from it.
        /// </summary>
        private List<ICategoryListBoxItem> _dataSource;

        [Description("Data source of a control")]
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<ICategoryListBoxItem> DataSource
        {
            get
            {
                return _dataSource;
            }
            set
            {
                _dataSource = value;
                // Rebuilt only here and after a click that returns true, so later edits to the
                // list show only at the next rebuild.
                LoadItems();
            }
        }

        public CategoryListBox()
        {
            DoubleBuffered = true;
            // Variable owner draw makes the box ask OnMeasureItem for each row's height, so rows
            // of 19 and 20 pixels can be mixed.
            DrawMode = DrawMode.OwnerDrawVariable;
        }

        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            base.OnMeasureItem(e);

            // Measure and draw can be raised with index -1 or on an empty list, and there is then
            // no item to ask.
            if (e.Index < 0 || Items.Count == 0)
                return;
            var item = GetItem(e.Index);
            e.ItemHeight = item.Height;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);
            if (e.Index < 0 || Items.Count==0)
                return;
            var item = GetItem(e.Index);
            item.Draw(e);
        }

        void LoadItems()
        {
            // Clearing first keeps a rebuild from appending a second copy of every row.
            Items.Clear();
            LoadItems(_dataSource);
        }

        /// <summary>
        /// Depth-first walk: roots A (children x, y) and B give the rows A, x, y, B. A null list
        /// adds nothing, and a collapsed category's empty SubItems drops its children.
        /// </summary>
        void LoadItems(List<ICategoryListBoxItem> items)
        {
            if (items == null)
                return;
            foreach (var item in items)
            {
                Items.Add(item);
                LoadItems(item.SubItems);
            }
        }

        ICategoryListBoxItem GetItem(int index)
        {
            if (index < 0)
                return null;
            // The 'as' cast yields null for any row that is not an ICategoryListBoxItem.
            return Items[index] as ICategoryListBoxItem;
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            // IndexFromPoint returns -1 for a click below the last row, and that click is ignored.
            var index = IndexFromPoint(e.Location);
            if (index < 0)
                return;

            var item = GetItem(index);
            if (item.HandleClick(e))
                LoadItems();

            InvalidateAfterSelect();
        }

        /// <summary>
        /// Row whose highlight must be cleared on the next selection repaint; -1 means none.
        /// </summary>
        int _lastSelectedIndex = -1;

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            InvalidateAfterSelect();

            base.OnSelectedIndexChanged(e);
        }

        private void InvalidateAfterSelect()
        {
            // The bound check is needed because a rebuild, such as collapsing a category, can
            // shrink the list below the stored index.
            if (this._lastSelectedIndex >= 0 && this._lastSelectedIndex < Items.Count)
            {
                var rect = GetItemRectangle(_lastSelectedIndex);
                Invalidate(rect);
            }

            if (this.SelectedIndex >= 0)
            {
                var rect = this.GetItemRectangle(this.SelectedIndex);
                Invalidate(rect);
            }

            this._lastSelectedIndex = this.SelectedIndex;
        }

    }

}
