/*
 * Adds sorting to a BindingList. ApplySortCore records the requested property and direction, sorts
 * the underlying list in place with a PropertyComparer, and then raises a Reset change so bound
 * controls redraw every row. The comparer reads each item's value through the PropertyDescriptor
 * and puts nulls first when ascending. It compares through IComparable when either value provides
 * it, otherwise falls back to an ordinal comparison of ToString results, and negates the result
 * for descending order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace LordeTro.Forms.Models
{
    public class SortableBindingList<T> : BindingList<T>
    {
        private ListSortDirection sortDirection = default(ListSortDirection);
        private bool isSorted;
        private PropertyDescriptor sortProperty;

        protected override bool SupportsSortingCore => true;
        protected override bool IsSortedCore => isSorted;
        protected override ListSortDirection SortDirectionCore => sortDirection;
        protected override PropertyDescriptor SortPropertyCore => sortProperty;

        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            isSorted = true;
            sortProperty = prop;
            sortDirection = direction;

            // Items is the wrapped IList. Only a List<T> backing store can be sorted here; any
            // other store makes the method return after the sort state has already been recorded.
            var items = Items as List<T>;

            if (items == null)
                return;

            var comparer = new PropertyComparer<T>(prop, direction);
            items.Sort(comparer);
            // Reset with index -1 tells listeners the whole list changed, instead of reporting
            // each individual move.
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }
    }
}

namespace LordeTro.Forms.Models
{
    internal class PropertyComparer<C> : IComparer<C>
    {
        private readonly ListSortDirection sortDirection;
        private readonly PropertyDescriptor sortProperty;

        public PropertyComparer(PropertyDescriptor sortProperty, ListSortDirection sortDirection)
        {
            this.sortProperty = sortProperty;
            this.sortDirection = sortDirection;
        }

        int IComparer<C>.Compare(C x, C y)
        {
            var valueX = sortProperty.GetValue(x);
            var valueY = sortProperty.GetValue(y);
            return CompareValues(valueX, valueY, sortDirection);
        }

        private int CompareValues(object valueX, object valueY, ListSortDirection sortDirection)
        {
            // Two nulls compare equal in either direction.
            if (valueX == null)
            {
                if (valueY == null)
                {
                    return 0;
                }
            }

            if (valueX == null)
            {
                return sortDirection == ListSortDirection.Ascending ? -1 : 1;
            }

            if (valueY == null)
            {
                return sortDirection == ListSortDirection.Ascending ? 1 : -1;
            }

            var result = 0;

            if (valueX is IComparable)
            {
                result = ((IComparable) valueX).CompareTo(valueY);
            }
            else if (valueY is IComparable)
            {
                result = ((IComparable) valueY).CompareTo(valueX);
            }
            else if (!valueX.Equals(valueY))
            {
                // Reached only when neither value is IComparable and the two are not equal.
                // Ordinal order puts "10" before "9".
                result = string.Compare(valueX.ToString(), valueY.ToString(), StringComparison.Ordinal);
            }

            // Descending order flips the sign. For example, 3 against 5 gives -1 ascending and 1
            // descending, so 5 comes first.
            if (sortDirection == ListSortDirection.Ascending)
            {
                return result;
            }
            return result*-1;
        }
    }
}
