/*
 * Tests a filtered view over three people, set either directly through its Filter property or
 * through a BindingSource. A filter is one Name or Age comparison against a quoted value, and each
 * new filter runs over the whole list. A blank filter shows every row in its first order, and an
 * unreadable one shows none.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using NUnit.Framework;

namespace Lorlatra.Windows.Forms.Tests
{
    [TestFixture]
    public class FilteredCollectionViewTests
    {
        public class Person
        {
            public string Name { get; set; }
            public int Age { get; set; }
        }

        FilteredCollectionView<Person> _view;

        [SetUp]
        public void SetUp()
        {
            _view = new FilteredCollectionView<Person>(new List<Person>
            {
                new Person { Name = "Bob", Age = 30 },
                new Person { Name = "Ann", Age = 41 },
                new Person { Name = "Bob", Age = 52 },
            });
        }

        int[] Ages()
        {
            return _view.Select(p => p.Age).ToArray();
        }

        [Test]
        public void BindingSourceFilterShowsMatchingRowsAndRemoveFilterBringsAllBack()
        {
            var source = new BindingSource { DataSource = _view };
            source.Filter = "Name = 'Bob'";
            CollectionAssert.AreEqual(new[] { 30, 52 }, source.Cast<Person>().Select(p => p.Age).ToArray());

            // Rows removed or added while filtered stay so once the filter is gone.
            source.RemoveAt(0);
            // RemoveAt(0) deleted Bob 30 from the underlying list, and Cid 63 is appended to its
            // end, so the unfiltered ages become 41, 52, 63.
            source.Add(new Person { Name = "Cid", Age = 63 });
            source.RemoveFilter();
            CollectionAssert.AreEqual(new[] { 41, 52, 63 }, source.Cast<Person>().Select(p => p.Age).ToArray());
        }

        [Test]
        public void AnotherFilterAppliesToTheFullSetAndBlankRestoresTheOrder()
        {
            _view.Filter = "Name = 'Ann'";
            // If filters stacked, Ann followed by Age 52 would leave nothing. The single 52 row
            // shows that the second filter ran over all three people.
            _view.Filter = "Age = '52'";
            CollectionAssert.AreEqual(new[] { 52 }, Ages());

            _view.Filter = " ";
            CollectionAssert.AreEqual(new[] { 30, 41, 52 }, Ages());
        }

        [Test]
        public void UnreadableFilterShowsNoneAndRemoveFilterRestoresAll()
        {
            // The cases are a name with no comparison, two chained comparisons, and a property the
            // type lacks. Each filter is passed as the failure message so the failing case is
            // named.
            foreach (var filter in new[] { "Name", "Name = 'a' = 'b'", "Town = 'Bob'" })
            {
                _view.Filter = filter;
                CollectionAssert.IsEmpty(_view, filter);
                _view.RemoveFilter();
                CollectionAssert.AreEqual(new[] { 30, 41, 52 }, Ages(), filter);
            }
        }
    }
}
