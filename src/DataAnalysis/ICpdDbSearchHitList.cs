using System.Collections.Generic;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The database hits of one searched mass.
    /// </summary>
    public interface ICpdDbSearchHitList : IEnumerable<ICpdDbSearchHit>
    {
        int Count { get; }
        double Mz { get; }
        ICpdDbSearchHit BestHit { get; }
        IResultAttributeDefinitions ListAttributeDefinitions { get; }
    }
}
