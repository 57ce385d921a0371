/*
 * Builds and runs a demo window with three controls. The form's placement is saved and restored
 * under the identifier "main", and dragging it stays inside the screen working area with its edges
 * snapping onto that area. A category list box shows Fruit and Tools, each followed by its
 * clickable or draggable children. A grid is bound through a BindingSource to a filtered view of
 * three people and shows the rows that match the expression typed in the text box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Lorlatra.Windows.Forms;
using Lorlatra.Windows.Forms.Persisted;

namespace Lorlatra.Windows.Forms.Example
{
    public class Person
    {
        public string Name { get; set; }
        public string City { get; set; }
    }

    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();

            var form = new Form { Text = "Lorlatra.Windows.Forms example", Size = new Size(560, 360) };
            PersistedWindow.Prepare(form, "main");
            new SnapToBoundsExtender(form) { LimitToWindowWorkingArea = true, SnapToWindowWorkingArea = true };

            var fruit = new CategoryItem("Fruit");
            fruit.AddRange(new ClickableItem("Apple"), new ClickableItem("Pear"), new DraggableItem("Plum"));
            var tools = new CategoryItem("Tools");
            tools.AddRange(new DraggableItem("Hammer"), new ClickableItem("Saw"));
            var listBox = new CategoryListBox { Location = new Point(10, 10), Size = new Size(180, 300) };
            listBox.DataSource = new List<ICategoryListBoxItem> { fruit, tools };

            var people = new FilteredCollectionView<Person>(new List<Person>
            {
                new Person { Name = "Bob", City = "Oslo" },
                new Person { Name = "Ann", City = "Rome" },
                new Person { Name = "Bob", City = "Lima" },
            });
            var bindingSource = new BindingSource { DataSource = people };
            var filterBox = new TextBox { Location = new Point(200, 10), Width = 340, Text = "Name = 'Bob'" };
            filterBox.TextChanged += (sender, e) => bindingSource.Filter = filterBox.Text;
            var grid = new DataGridView { Location = new Point(200, 40), Size = new Size(340, 270), AllowUserToAddRows = false, DataSource = bindingSource };

            form.Controls.AddRange(new Control[] { listBox, filterBox, grid });
            // The handler above is attached after the box's text is set, so it never sees that
            // first text. This call applies the text once, so the grid starts on the two Bob rows.
            bindingSource.Filter = filterBox.Text;
            Application.Run(form);
        }
    }
}
