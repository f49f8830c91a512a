namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The plot data of data items: how many series a plot draws and which item each shows.
    /// </summary>
    internal abstract class DataItemPlotDataBase
    {
        private DAPlotDataItems m_DataItemPaneMap;

        protected DataItemPlotDataBase(DAPlotDataItems map)
        {
            m_DataItemPaneMap = map;
        }

        internal DAPlotDataItems DataItemPaneMap
        {
            get { return m_DataItemPaneMap; }
        }

        public abstract int GetSeriesCount();

        internal abstract DAPlotDataItem GetDataItem(int series);

        /// <summary>
        /// The item to highlight, or null.
        /// </summary>
        internal abstract DAPlotDataItem GetHighlightItem();
    }
}
