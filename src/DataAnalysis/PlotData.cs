using System;
using System.Collections.Generic;
using Agilent.MassSpectrometry.GUI.Plot;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Class GroupPlotData
    /// </summary>
    internal class GroupPlotData : DataItemPlotDataBase
    {
        private int m_groupId;
        private List<int> m_indices;

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupPlotData"/> class.
        /// </summary>
        /// <param name="map">The DataItemPaneMap.</param>
        /// <param name="groupId">The group id.</param>
        internal GroupPlotData(DAPlotDataItems map, int groupId)
            : base(map)
        {
            m_groupId = groupId;
            m_indices = new List<int>();
        }

        /// <summary>
        /// Gets the group ID.
        /// </summary>
        /// <value>The group ID.</value>
        internal int GroupID
        {
            get
            {
                return m_groupId;
            }
        }

        /// <summary>
        /// Sets the indices.
        /// </summary>
        /// <param name="indices">The indices.</param>
        internal void SetIndices(IEnumerable<int> indices)
        {
            // Replaces the previous positions rather than appending. An empty input leaves zero
            // series and no highlight.
            m_indices.Clear();
            // Order is kept and duplicates are not removed. Setting {4, 4, 7} gives three series,
            // two of which draw the same visible item.
            m_indices.AddRange(indices);
        }

        /// <summary>
        /// Highlights the first visible item.
        /// </summary>
        /// <returns>The highlited data item.</returns>
        internal override DAPlotDataItem GetHighlightItem()
        {
            if (m_indices.Count <= 0)
                return null;
            // Series 0 is only the first stored position. If that position is out of range, this
            // returns null even when later positions are valid.
            return GetDataItem(0);
        }

        /// <summary>
        /// Gets the number of indices that should be plotted.
        /// </summary>
        /// <returns>The number of items to plot.</returns>
        public override int GetSeriesCount()
        {
            return m_indices.Count;
        }

        /// <summary>
        /// Gets the visible items to plot.
        /// </summary>
        /// <param name="series">The enumerated data item.</param>
        /// <returns>The visible item corresponding to the data item.</returns>
        internal override DAPlotDataItem GetDataItem(int series)
        {
            // A series outside 0..Count-1 yields null. Callers must handle null, for example for
            // series 1 when two positions were set and the map changed.
            if (series >= 0 && series < m_indices.Count)
            {
                int index = m_indices[series];
                DAPlotDataItems map = DataItemPaneMap;
                // A stored position can fall outside the visible items if the map's visible set
                // shrinks after SetIndices. Such a series yields null rather than a failing
                // lookup.
                if (index >= 0 && index < map.VisibleItemCount)
                {
                    return map.GetVisibleItem(index);
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Class ListPlotData
    /// </summary>
    internal class ListPlotData : DataItemPlotDataBase
    {
        private int m_itemId;
        private int m_itemIndex;

        /// <summary>
        /// Initializes a new instance of the <see cref="ListPlotData"/> class.
        /// </summary>
        /// <param name="map">The DataItemPaneMap.</param>
        /// <param name="itemId">The item id.</param>
        /// <param name="itemIndex">The item index.</param>
        internal ListPlotData(DAPlotDataItems map, int itemId, int itemIndex)
            : base(map)
        {
            m_itemId = itemId;
            m_itemIndex = itemIndex;
        }

        /// <summary>
        /// Gets the item ID.
        /// </summary>
        /// <value>The item ID.</value>
        internal int ItemID
        {
            get
            {
                return m_itemId;
            }
        }

        /// <summary>
        /// Highlights the only visible item.
        /// </summary>
        /// <returns>The highlited data item.</returns>
        internal override DAPlotDataItem GetHighlightItem()
        {
            return DataItem;
        }

        /// <summary>
        /// Gets the data item.
        /// </summary>
        /// <value>The data item.</value>
        internal DAPlotDataItem DataItem
        {
            get
            {
                return DataItemPaneMap.GetVisibleItem(m_itemIndex);
            }
        }

        /// <summary>
        /// Sets the index.
        /// </summary>
        /// <param name="index">The index.</param>
        internal void SetIndex(int index)
        {
            // The index is not checked here. GetSeriesCount validates it against the map's current
            // visible count on each call.
            m_itemIndex = index;
        }

        /// <summary>
        /// Gets the only visible item to plot.
        /// </summary>
        /// <param name="series">The enumerated data item.</param>
        /// <returns>The visible item corresponding to the data item.</returns>
        internal override DAPlotDataItem GetDataItem(int series)
        {
            // The series argument is ignored. Every series maps to the one item at m_itemIndex,
            // which is consistent because GetSeriesCount never exceeds 1.
            return DataItemPaneMap.GetVisibleItem(m_itemIndex);
        }

        /// <summary>
        /// Gets the number of series.
        /// </summary>
        /// <returns>Returns 1, unless the index isn't valid.</returns>
        public override int GetSeriesCount()
        {
            // Reports 0 when the stored index is outside the visible range, so no series is drawn.
            // GetDataItem and DataItem still pass the index on unchecked.
            return (m_itemIndex >= 0 && m_itemIndex < DataItemPaneMap.VisibleItemCount) ? 1 : 0;
        }
    }
}
