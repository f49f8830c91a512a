using System.Collections.Generic;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The attributes the peaks of a peak list carry.
    /// </summary>
    public interface IPeakListAttributeDefinitions
    {
        List<ResultAttribute> SupportedAttributes { get; }
    }
}
