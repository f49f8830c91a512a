using System.Collections.Generic;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The result of a spectral library search.
    /// </summary>
    public interface ISpectralLibrarySearchResult : IResult
    {
        List<ISpectralLibrarySearchHit> Hits { get; }
        ISpectralLibrarySearchHit GetBest();
    }
}
