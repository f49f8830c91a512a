using System.Data;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The sample data of an analysis.
    /// </summary>
    public interface ISample
    {
        DataSet GetSampleData(SampleCategory category);
    }
}
