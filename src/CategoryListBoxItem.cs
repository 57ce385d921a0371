/*
 * Row kinds for CategoryListBox. BaseItem holds the label, the owned child list and a
 * selected-state test. CategoryItem is a collapsible header row: each click flips _isCollapsed and
 * returns true so the list box rebuilds. While the header is collapsed, SubItems reports an empty
 * list, so its children are left out of the flattened rows. A header is painted as a gradient,
 * then its bold white label, then its Resources.Plus or Resources.Minus icon.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace Lorlatra.Windows.Forms
{
    public class BaseItem
    {
        protected string _label;
        public string Label { get { return _label; } }

        /// <summary>
        /// Created in the constructor, so it is never null.
        /// </summary>
        protected List<ICategoryListBoxItem> _subItems;

        public virtual List<ICategoryListBoxItem> SubItems
        {
            get
            {
                return _subItems;
            }
        }

        internal BaseItem(string label)
        {
            _label = label;
            _subItems = new List<ICategoryListBoxItem>();
        }

        /// <summary>
        /// Bit test, since the state combines flags, such as Selected with Focus.
        /// </summary>
        internal bool IsSelected(DrawItemState state)
        {
            return (state & DrawItemState.Selected) == DrawItemState.Selected;
        }
    }

    public class CategoryItem : BaseItem, ICategoryListBoxItem
    {
        bool _isCollapsed;

        public override List<ICategoryListBoxItem> SubItems
        {
            get
            {
                // A fresh empty list is returned on each call while collapsed, so adding to it is
                // lost; Add and AddRange write to _subItems and work in either state.
                if (_isCollapsed)
                    return new List<ICategoryListBoxItem>();

                return base.SubItems;
            }
        }

        public CategoryItem(string label)
            : base(label)
        {
            _isCollapsed = false;
        }

        public void Add(ICategoryListBoxItem item)
        {
            _subItems.Add(item);
        }

        public void AddRange(params ICategoryListBoxItem[] items)
        {
            foreach (var item in items)
                _subItems.Add(item);
        }

        #region ICategoryListBoxItem Members

        public int Height
        {
            // Fixed 19 pixels; DrawText also uses it as the label's left indent.
            get { return 19; }
        }

        public void Draw(DrawItemEventArgs ctx)
        {
            // The background goes first so it does not cover the text and icon.
            DrawBackground(ctx);
            DrawText(ctx);
            DrawIcon(ctx);
        }

        private void DrawIcon(DrawItemEventArgs ctx)
        {
            // The icon is drawn 3 pixels in from the row's left and 5 pixels down from its top.
            var icon = this._isCollapsed ? Resources.Plus : Resources.Minus;
            ctx.Graphics.DrawIcon(icon, ctx.Bounds.Left + 3, ctx.Bounds.Top + 5);
        }

        private void DrawText(DrawItemEventArgs ctx)
        {
            FontStyle fontStyle = FontStyle.Bold;
            if (IsSelected(ctx.State))
                fontStyle |= FontStyle.Underline;

            using (var font = new Font("Verdana", 9f, fontStyle))
            {
                // With Height 19 and a row at x 0, the text starts at x 19, clearing the icon. It
                // is drawn 1 pixel below the row top.
                TextRenderer.DrawText(ctx.Graphics, _label, font, 
                    new Point(ctx.Bounds.X + this.Height, ctx.Bounds.Y + 1), 
                    Color.White);
            }
        }

        private void DrawBackground(DrawItemEventArgs ctx)
        {
            // A vertical gradient from black at the top to light gray at the bottom of the row.
            using (var brush = new System.Drawing.Drawing2D.LinearGradientBrush(ctx.Bounds, Color.Black, Color.LightGray, System.Drawing.Drawing2D.LinearGradientMode.Vertical))
            {
                ctx.Graphics.FillRectangle(brush, ctx.Bounds);
            }
        }

        public bool HandleClick(MouseEventArgs ctx)
        {
            // Always true, so every click on a header rebuilds the list.
            _isCollapsed = !_isCollapsed;
            return true;
        }

        #endregion
    }
}
