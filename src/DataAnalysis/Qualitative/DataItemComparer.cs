/*
 * Orders IDataItem objects by one result attribute of their underlying data objects, for use
 * wherever an IComparer<IDataItem> is accepted, such as List.Sort. Items without the attribute
 * come before items that have it. Two present values are compared through IComparable. A
 * descending direction negates the final result, so items without the attribute then sort last.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Agilent.MassSpectrometry.DataAnalysis;

namespace Agilent.MassSpectrometry.DataAnalysis.Qualitative
{
    /// <summary>
    /// Compares data items by the value of one result attribute.
    /// </summary>
    public class DataItemComparer : IComparer<IDataItem>
    {
        // attribute to sort by
        private ResultAttribute m_sortByAttr;

        // sort direction
        private SortDirection m_sortDir;

        public DataItemComparer(ResultAttribute attr, SortDirection sortDir)
        {
            m_sortByAttr = attr;
            m_sortDir = sortDir;
        }

        public int Compare(IDataItem x, IDataItem y)
        {
            StringBuilder message;
            // Items of different kinds cannot be ordered against each other, so a mixed pair
            // throws instead of returning an order.
            if (x.ItemType != y.ItemType)
            {
                message = new StringBuilder();
                message.AppendFormat("Incompatible argument types: {0} and {1}", x.ItemType.ToString(), y.ItemType.ToString());
                throw new ArgumentException(message.ToString());
            }

            IResultAttributes xAttrs = x.DataObj as IResultAttributes;
            IResultAttributes yAttrs = y.DataObj as IResultAttributes;

            int result = 0;
            if (!xAttrs.HasValue(m_sortByAttr))
            {
                // items without a value sort first
                if (yAttrs.HasValue(m_sortByAttr))
                    result = -1;
                else
                    result = 0;
            }
            else if (!yAttrs.HasValue(m_sortByAttr))
            {
                result = 1;
            }
            else
            {
                IComparable xValue = xAttrs.Value(m_sortByAttr) as IComparable;
                IComparable yValue = yAttrs.Value(m_sortByAttr) as IComparable;
                // If either value does not implement IComparable, the pair throws rather than
                // being treated as equal.
                if (xValue == null || yValue == null)
                {
                    throw new ArgumentException("Can't compare objects that do not support IComparable");
                }
                result = xValue.CompareTo(yValue);
            }

            // Negation flips every case: a missing x against a present y gives -1, which becomes
            // 1, so the missing item moves to the end.
            if (m_sortDir == SortDirection.Descending)
            {
                result = -result;
            }

            return result;
        }
    }
}
