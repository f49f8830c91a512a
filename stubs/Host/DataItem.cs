// Stand-in for the host application's data items and their display preferences (not this
// project's code).
using System.Collections.Generic;
using System.Globalization;

namespace Agilent.MassSpectrometry.DataAnalysis.Host
{
    /// <summary>
    /// One item of the data tree. Its attributes, as the app state's queries see them, are its
    /// own properties under the DataItemXMLAttrs names plus the ones set with SetAttribute.
    /// </summary>
    public class DataItem : IDataItem
    {
        private Dictionary<string, string> m_Attributes = new Dictionary<string, string>();
        private Dictionary<string, IDisplayPreferences> m_Overrides = new Dictionary<string, IDisplayPreferences>();

        public DataItem(int itemID, int parentID, int dataSourceID, ItemType itemType, ItemGroup itemGroup, object dataObj, DisplayPreferences displayPreferences)
        {
            ItemID = itemID;
            ParentID = parentID;
            DataSourceID = dataSourceID;
            ItemType = itemType;
            ItemGroup = itemGroup;
            DataObj = dataObj;
            DisplayPreferences = displayPreferences;
            SetAttribute(DataItemXMLAttrs.IsActive, true);
            SetAttribute(DataItemXMLAttrs.IsLatest, true);
            SetAttribute(DataItemXMLAttrs.Exists, true);
            SetAttribute(DataItemXMLAttrs.Result_IsChecked, true);
            SetAttribute(DataItemXMLAttrs.SourceChromatogramID, -1);
            SetAttribute(DataItemXMLAttrs.SourcePeakID, -1);
        }

        public ItemType ItemType { get; private set; }

        public ItemGroup ItemGroup { get; private set; }

        public object DataObj { get; private set; }

        public object InnerDataObject
        {
            get { return DataObj; }
        }

        public int ItemID { get; private set; }

        public int ParentID { get; private set; }

        public int DataSourceID { get; private set; }

        public IDisplayPreferences DisplayPreferences { get; private set; }

        public IDictionary<string, IDisplayPreferences> DisplayPreferencesOverrides
        {
            get { return m_Overrides; }
        }

        /// <summary>
        /// Items come in the order they were loaded.
        /// </summary>
        public ItemOrder Order(IDataItem other)
        {
            return ItemID < other.ItemID ? ItemOrder.Before : ItemID > other.ItemID ? ItemOrder.After : ItemOrder.NoOrder;
        }

        public void SetAttribute(string name, object value)
        {
            m_Attributes[name] = System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The attribute's value as text (enum values by name, booleans as True/False), or null
        /// when the item has no such attribute.
        /// </summary>
        public string AttributeValue(string name)
        {
            switch (name)
            {
                case DataItemXMLAttrs.Id:
                    return ItemID.ToString(CultureInfo.InvariantCulture);
                case DataItemXMLAttrs.DataSourceID:
                    return DataSourceID.ToString(CultureInfo.InvariantCulture);
                case DataItemXMLAttrs.ItemType:
                    return ItemType.ToString();
                case DataItemXMLAttrs.Group:
                    return ItemGroup.ToString();
                case DataItemXMLAttrs.Visible:
                    return DisplayPreferences.Exhibit.ToString();
                case DataItemXMLAttrs.SpecType:
                    ISpectrum spectrum = DataObj as ISpectrum;
                    return spectrum == null ? null : spectrum.Description.SpecType.ToString();
            }
            string value;
            return m_Attributes.TryGetValue(name, out value) ? value : null;
        }
    }

    /// <summary>
    /// How an item is shown: its label, whether it is shown, and its plot's zoom.
    /// </summary>
    public class DisplayPreferences : IPlotPreferences
    {
        public DisplayPreferences(string description, bool exhibit, bool anchored, IRange xZoomRange, IRange yZoomRange)
        {
            Description = description;
            Exhibit = exhibit;
            Anchored = anchored;
            XZoomRange = xZoomRange;
            YZoomRange = yZoomRange;
        }

        public string Description { get; private set; }

        public bool Exhibit { get; set; }

        public bool Anchored { get; private set; }

        public IRange XZoomRange { get; set; }

        public IRange YZoomRange { get; set; }
    }
}
