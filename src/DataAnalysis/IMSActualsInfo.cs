using System.Data;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The instrument actuals recorded with a mass spectrum.
    /// </summary>
    public interface IMSActualsInfo
    {
        DataSet MSActuals { get; }
        double AcquisitionTime { get; }
    }
}
