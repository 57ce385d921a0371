/*
 * Contract for each CategoryListBox row: label, children, row height, self-drawing and click
 * handling.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Lorlatra.Windows.Forms
{
    public interface ICategoryListBoxItem
    {
        string Label { get; }
        List<ICategoryListBoxItem> SubItems { get; }

        int Height { get; }
        void Draw(DrawItemEventArgs ctx);
        bool HandleClick(MouseEventArgs ctx);
    }
}
