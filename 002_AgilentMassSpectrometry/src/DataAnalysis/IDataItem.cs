namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// One item of the host's data tree: a file, a chromatogram, a spectrum, a compound.
    /// </summary>
    public interface IDataItem
    {
        ItemType ItemType { get; }
        object DataObj { get; }
    }
}
