using System.Collections.Generic;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The combined identification results of a compound.
    /// </summary>
    public interface ICombinedIDResultsPlus : IResult, IEnumerable<IIdentificationResults>
    {
        int Count { get; }
        void Sort(IComparer<IIdentificationResults> comparer);
        void Reverse();
        IMergedIDHitPlus GetBest();
    }
}
