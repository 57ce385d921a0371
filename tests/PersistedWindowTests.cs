/*
 * Checks that a form prepared with an identifier saves its location and size when it closes. A new
 * form prepared with the same identifier gets them back before it is shown, while another
 * identifier leaves the form's defaults.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Lorlatra.Windows.Forms.Persisted;
using NUnit.Framework;

namespace Lorlatra.Windows.Forms.Tests
{
    [TestFixture]
    public class PersistedWindowTests
    {
        [Test]
        public void ClosedFormPlacementComesBackForTheSameIdentifierOnly()
        {
            // A fresh identifier keeps placements stored by earlier runs from affecting the
            // result.
            var identifier = Guid.NewGuid().ToString();
            using (var form = new Form())
            {
                PersistedWindow.Prepare(form, identifier);
                form.Show();
                form.Location = new Point(120, 80);
                form.Size = new Size(320, 240);
                form.Close();
            }

            using (var form = new Form())
            {
                PersistedWindow.Prepare(form, identifier);
                Assert.AreEqual(new Point(120, 80), form.Location);
                Assert.AreEqual(new Size(320, 240), form.Size);
            }

            using (var form = new Form())
            {
                var defaultSize = form.Size;
                PersistedWindow.Prepare(form, identifier + ".other");
                Assert.AreEqual(defaultSize, form.Size);
                Assert.AreNotEqual(new Point(120, 80), form.Location);
            }
        }
    }
}
