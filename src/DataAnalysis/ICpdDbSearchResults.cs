using System.Collections.Generic;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The results of a compound database search.
    /// </summary>
    public interface ICpdDbSearchResults : IResult, IEnumerable<ICpdDbSearchHitList>
    {
        int Count { get; }
        ICpdDbSearchHitList this[int index] { get; }
    }
}
