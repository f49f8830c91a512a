namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A data item drawn in a plot pane.
    /// </summary>
    internal class DAPlotDataItem
    {
        private IDataItem m_DataItem;

        internal DAPlotDataItem(IDataItem dataItem)
        {
            m_DataItem = dataItem;
        }

        internal IDataItem DataItem
        {
            get { return m_DataItem; }
        }
    }
}
