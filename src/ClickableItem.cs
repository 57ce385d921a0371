/*
 * Leaf row, 20 pixels high, that draws its label in black regular Verdana 8 at the row's top-left
 * corner. It fills light sky blue behind itself only when selected. Its click handler returns
 * false, so clicking it never makes the list box rebuild.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Lorlatra.Windows.Forms
{
    public class ClickableItem : BaseItem, ICategoryListBoxItem
    {
        public ClickableItem(string label) : base(label)
        { }

        #region ICategoryListBoxItem Members

        public int Height
        {
            get
            {
                return 20;
            }
        }

        public void Draw(DrawItemEventArgs ctx)
        {
            DrawBackground(ctx);
            DrawText(ctx);
        }

        private void DrawText(DrawItemEventArgs ctx)
        {
            using (Font font = new Font("Verdana", 8f, FontStyle.Regular))
            {
                TextRenderer.DrawText(ctx.Graphics, _label, font, ctx.Bounds.Location, Color.Black);
            }
        }

        private void DrawBackground(DrawItemEventArgs ctx)
        {
            // Nothing is painted behind an unselected row.
            if (IsSelected(ctx.State))
            {
                using (Brush brush = new SolidBrush(Color.LightSkyBlue))
                {
                    ctx.Graphics.FillRectangle(brush, ctx.Bounds);
                }
            }
        }

        public bool HandleClick(MouseEventArgs ctx)
        {
            // False means the list box keeps its rows as they are after this click.
            return false;
        }

        #endregion
    }
}
