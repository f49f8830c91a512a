using System.Collections.Generic;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// One item of the host's data tree: a file, a chromatogram, a spectrum, a compound.
    /// </summary>
    public interface IDataItem
    {
        ItemType ItemType { get; }
        ItemGroup ItemGroup { get; }
        object DataObj { get; }
        object InnerDataObject { get; }
        int ItemID { get; }
        int ParentID { get; }
        int DataSourceID { get; }
        IDisplayPreferences DisplayPreferences { get; }
        IDictionary<string, IDisplayPreferences> DisplayPreferencesOverrides { get; }
        ItemOrder Order(IDataItem other);
    }
}
