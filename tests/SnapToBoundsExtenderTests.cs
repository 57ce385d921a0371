/*
 * Tests the extender that lets a form be dragged with the left mouse button, optionally limited to
 * the screen working area and snapping onto it. Presses and moves set the real cursor position and
 * pass zero event coordinates, so any movement must come from the screen pointer position. Each
 * test starts from a 200 by 150 form placed at (50, 50).
 */
using System.Drawing;
using System.Windows.Forms;
using NUnit.Framework;

namespace Lorlatra.Windows.Forms.Tests
{
    [TestFixture]
    public class SnapToBoundsExtenderTests
    {
        class TestForm : Form
        {
            public void Press(MouseButtons button, int x, int y)
            {
                Cursor.Position = new Point(x, y);
                OnMouseDown(new MouseEventArgs(button, 1, 0, 0, 0));
            }

            public void MoveTo(int x, int y)
            {
                Cursor.Position = new Point(x, y);
                OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, 0, 0, 0));
            }
        }

        class TestPanel : Panel
        {
            public void Drag(Point from, Point to)
            {
                Cursor.Position = from;
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                Cursor.Position = to;
                OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, 0, 0, 0));
            }
        }

        TestForm _form;

        [SetUp]
        public void SetUp()
        {
            _form = new TestForm { StartPosition = FormStartPosition.Manual, Location = new Point(50, 50), Size = new Size(200, 150) };
        }

        [TearDown]
        public void TearDown()
        {
            _form.Dispose();
        }

        /// <summary>
        /// Presses at (100, 100) and then moves by the given offset. Each call starts a new press
        /// from wherever the form now is, so consecutive drags add up.
        /// </summary>
        Point DragBy(int dx, int dy)
        {
            _form.Press(MouseButtons.Left, 100, 100);
            _form.MoveTo(100 + dx, 100 + dy);
            return _form.Location;
        }

        [Test]
        public void LeftButtonDragMovesTheFormByThePointersTravel()
        {
            new SnapToBoundsExtender(_form);
            Assert.AreEqual(new Point(80, 40), DragBy(30, -10));
        }

        [Test]
        public void LimitKeepsTheFormInsideTheWorkingArea()
        {
            new SnapToBoundsExtender(_form) { LimitToWindowWorkingArea = true };
            var area = SystemInformation.WorkingArea;
            Assert.AreEqual(area.Location, DragBy(-area.Width, -area.Height));
            Assert.AreEqual(new Point(area.Right - 200, area.Bottom - 150), DragBy(area.Width, area.Height));
        }

        [Test]
        public void SnapPullsAnEdgeWithinTenPixelsOntoTheWorkingAreaEdge()
        {
            new SnapToBoundsExtender(_form) { SnapToWindowWorkingArea = true };
            var area = SystemInformation.WorkingArea;
            // The left edge would land at area.X + 9, nine pixels from the working-area edge, so
            // it snaps to area.X while the top moves to 60.
            Assert.AreEqual(new Point(area.X, 60), DragBy(area.X - 50 + 9, 10));
            // From there the left edge moves exactly ten pixels and is not pulled. The bottom
            // would stop nine pixels short of area.Bottom, so it is pulled onto it, which puts the
            // top at area.Bottom - 150.
            Assert.AreEqual(new Point(area.X + 10, area.Bottom - 150), DragBy(10, area.Bottom - 150 - 60 - 9));
        }

        [Test]
        public void RightButtonPressStartsNoDrag()
        {
            new SnapToBoundsExtender(_form);
            _form.Press(MouseButtons.Right, 100, 100);
            _form.MoveTo(130, 90);
            Assert.AreEqual(new Point(50, 50), _form.Location);
        }

        [Test]
        public void DesignerMadeExtenderDragsTheFormItIsSetOnUntilUnset()
        {
            var extender = new SnapToBoundsExtender();
            extender.SetSnapToBounds(_form, true);
            // After setting it twice, a single drag still moves the form only once, to (80, 40).
            extender.SetSnapToBounds(_form, true);
            Assert.IsTrue(extender.GetSnapToBounds(_form));
            Assert.AreEqual(new Point(80, 40), DragBy(30, -10));

            extender.SetSnapToBounds(_form, false);
            // Once it is unset, the same drag leaves the form at (80, 40).
            Assert.AreEqual(new Point(80, 40), DragBy(30, -10));

            // Set on a child control alone, it drags the form that the control is on.
            var panel = new TestPanel();
            _form.Controls.Add(panel);
            new SnapToBoundsExtender().SetSnapToBounds(panel, true);
            panel.Drag(new Point(100, 100), new Point(130, 90));
            // The panel drag of (30, -10) moves the form from (80, 40) to (110, 30).
            Assert.AreEqual(new Point(110, 30), _form.Location);
        }
    }
}
