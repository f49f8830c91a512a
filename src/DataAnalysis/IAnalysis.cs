namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// An analysis: one data file opened in the host.
    /// </summary>
    public interface IAnalysis
    {
        IDataAccess DataAccess { get; }
        string FilePath { get; }
        string Name { get; }
    }
}
