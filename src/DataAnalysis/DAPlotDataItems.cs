using System.Collections.Generic;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The data items shown in the plot panes, in pane order.
    /// </summary>
    internal class DAPlotDataItems
    {
        private List<DAPlotDataItem> m_VisibleItems;

        internal DAPlotDataItems(IEnumerable<DAPlotDataItem> visibleItems)
        {
            m_VisibleItems = new List<DAPlotDataItem>(visibleItems);
        }

        internal int VisibleItemCount
        {
            get { return m_VisibleItems.Count; }
        }

        internal DAPlotDataItem GetVisibleItem(int index)
        {
            return m_VisibleItems[index];
        }
    }
}
