/*
 * Checks that the category list box flattens its source into category rows, each followed by its
 * children, and that it sizes and paints those rows. It also checks that clicking a category row
 * toggles that category's children. Each test gets a fresh shown form whose list box is bound to
 * Fruit (Apple, Pear) and Tools (Hammer). Tools is kept in a field so a test can change the source
 * after binding.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using NUnit.Framework;

namespace Lorlatra.Windows.Forms.Tests
{
    [TestFixture]
    public class CategoryListBoxTests
    {
        class TestListBox : CategoryListBox
        {
            /// <summary>
            /// Clicks five pixels in from the row's left edge and halfway down it. Because it uses
            /// the list box's own rectangle for that row, the click lands on the row whatever its
            /// height.
            /// </summary>
            public void ClickRow(int index)
            {
                var rect = GetItemRectangle(index);
                OnMouseClick(new MouseEventArgs(MouseButtons.Left, 1, rect.X + 5, rect.Y + rect.Height / 2, 0));
            }

            /// <summary>
            /// Draws one row as selected onto any graphics surface, so a test can inspect the
            /// painted pixels off screen.
            /// </summary>
            public void DrawRow(Graphics graphics, int index)
            {
                OnDrawItem(new DrawItemEventArgs(graphics, Font, GetItemRectangle(index), index, DrawItemState.Selected));
            }
        }

        Form _form;
        TestListBox _listBox;
        CategoryItem _tools;

        [SetUp]
        public void SetUp()
        {
            var fruit = new CategoryItem("Fruit");
            fruit.AddRange(new ClickableItem("Apple"), new DraggableItem("Pear"));
            _tools = new CategoryItem("Tools");
            _tools.Add(new ClickableItem("Hammer"));

            _form = new Form();
            _listBox = new TestListBox { Dock = DockStyle.Fill };
            _form.Controls.Add(_listBox);
            _form.Show();
            _listBox.DataSource = new List<ICategoryListBoxItem> { fruit, _tools };
        }

        [TearDown]
        public void TearDown()
        {
            _form.Dispose();
        }

        /// <summary>
        /// Reads labels from the list box's current items, not from the source categories, so the
        /// result changes only when the list box rebuilds.
        /// </summary>
        string[] Labels()
        {
            return _listBox.Items.Cast<ICategoryListBoxItem>().Select(i => i.Label).ToArray();
        }

        [Test]
        public void ShowsEachCategoryFollowedByItsChildrenAndDrawsEveryRow()
        {
            CollectionAssert.AreEqual(new[] { "Fruit", "Apple", "Pear", "Tools", "Hammer" }, Labels());
            Assert.AreEqual(19, _listBox.GetItemRectangle(0).Height);
            Assert.AreEqual(20, _listBox.GetItemRectangle(1).Height);

            using (var bitmap = new Bitmap(_listBox.Width, 200))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                for (var i = 0; i < _listBox.Items.Count; i++)
                    _listBox.DrawRow(graphics, i);
                var child = _listBox.GetItemRectangle(1);
                // The pixel two in from a child row's bottom-right corner must be the selection
                // colour. The five rows take 19 + 20 + 20 + 19 + 20 = 98 pixels, which fits inside
                // the 200-pixel-high bitmap.
                Assert.AreEqual(Color.LightSkyBlue.ToArgb(), bitmap.GetPixel(child.Right - 2, child.Bottom - 2).ToArgb());
            }
        }

        [Test]
        public void ClickOnCategoryTogglesItsChildrenAndClickOnChildRebuildsNothing()
        {
            var clicks = 0;
            _listBox.MouseClick += (sender, e) => clicks++;
            _listBox.ClickRow(0);
            CollectionAssert.AreEqual(new[] { "Fruit", "Tools", "Hammer" }, Labels());

            _listBox.ClickRow(0);
            CollectionAssert.AreEqual(new[] { "Fruit", "Apple", "Pear", "Tools", "Hammer" }, Labels());

            // A child added to the source shows only after a rebuild, so it tells whether one ran.
            _tools.Add(new ClickableItem("Saw"));
            _listBox.ClickRow(1);
            CollectionAssert.AreEqual(new[] { "Fruit", "Apple", "Pear", "Tools", "Hammer" }, Labels());
            // MouseClick is still raised for all three clicks, including the two on a category
            // row.
            Assert.AreEqual(3, clicks);
        }
    }
}
