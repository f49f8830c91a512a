using System.Data;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Access to the contents of a data file.
    /// </summary>
    public interface IDataAccess
    {
        IBDAFileInformation FileInformation { get; }
        DataSet GetSampleData(SampleCategory category);
        DataSet GetSampleData(string prefix);
    }
}
