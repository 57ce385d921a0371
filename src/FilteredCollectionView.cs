using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Lorlatra.Windows.Forms
{
    /// <summary>
    /// A BindingList that reports filtering support; sorting members throw.
    /// </summary>
    public class FilteredCollectionView<T> : BindingList<T>, IBindingListView
    {
        public FilteredCollectionView(List<T> list)
            : base(list)
        { }

        #region IBindingListView Members

        public void ApplySort(ListSortDescriptionCollection sorts)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public ListSortDescriptionCollection SortDescriptions
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        bool _isFiltered;
        string _filterString;

        public string Filter
        {
            get { return _filterString; }
            set
            {
                _filterString = value;

                // A null, empty or whitespace-only filter clears filtering instead of applying it.
                if (_filterString != null && _filterString.Trim().Length > 0)
                {
                    _isFiltered = true;
                    UpdateFilter();
                }
                else
                    RemoveFilter();
            }
        }

        List<T> _originalCollection = new List<T>();

        /// <summary>
        /// Restores the items held in _originalCollection and then empties it; does nothing when no
        /// filter is active.
        /// </summary>
        public void RemoveFilter()
        {
            if (!_isFiltered)
                return;
            _filterString = null;
            _isFiltered = false;

            // Clear then re-Add raises list-changed events for every restored item.
            this.Clear();
            foreach (var item in _originalCollection)
                this.Add(item);

            _originalCollection.Clear();
        }

        public bool SupportsAdvancedSorting
        {
            get { return false; }
        }

        public bool SupportsFiltering
        {
            get { return true; }
        }

        /// <summary>
        /// Run whenever a non-blank filter is set: keeps the full set in _originalCollection on the
        /// first filter, then shows, in their original order, only the items of that full set whose
        /// property value as text equals the criteria; an unreadable filter shows none.
        /// </summary>
        protected virtual void UpdateFilter()
        {
            if (_originalCollection.Count == 0)
                _originalCollection.AddRange(this);
            var criteria = new FilterCriteria(_filterString);

            this.Clear();
            foreach (var item in _originalCollection)
            {
                if (criteria.PropertyDescriptor != null
                    && Convert.ToString(criteria.PropertyDescriptor.GetValue(item)) == criteria.Criteria)
                    base.InsertItem(Count, item);
            }
        }

        #endregion

        /// <summary>
        /// While a filter is on, an item added to or removed from the view is added to or removed
        /// from the full set too, so the next filter and RemoveFilter keep the change. UpdateFilter
        /// calls base.InsertItem, as the rows it shows are in the full set already.
        /// </summary>
        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            if (_isFiltered)
                _originalCollection.Add(item);
        }

        protected override void RemoveItem(int index)
        {
            if (_isFiltered)
                _originalCollection.Remove(this[index]);
            base.RemoveItem(index);
        }

        private class FilterCriteria
        {
            PropertyDescriptor _propertyDescriptor;
            public PropertyDescriptor PropertyDescriptor
            {
                get { return _propertyDescriptor; }
            }

            string _criteria;
            public string Criteria
            {
                get { return _criteria; }
            }

            /// <summary>
            /// Parses "Property = 'value'"; with anything other than exactly one '=' both
            /// properties stay null. Example: "Name = 'Bob'" gives property Name and criteria Bob.
            /// </summary>
            public FilterCriteria(string filterStatement)
            {
                var parts = filterStatement.Split('=');
                if (parts.Length == 2)
                {
                    this._criteria = parts[1].Trim(' ', '\'');
                    this._propertyDescriptor =
                        TypeDescriptor.GetProperties(typeof(T))[parts[0].Trim()];
                }
            }
        }

    }
}
