using System.Collections.Generic;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Where the sequences to match come from, and the masses to match.
    /// </summary>
    public interface IPSetMatchingSource
    {
        MatchSource Source { get; }
        bool UseMasses { get; }
        List<double> Masses { get; }
    }
}
