using System.Collections.Generic;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A list of items.
    /// </summary>
    public interface ICoreList<T> : IEnumerable<T>
    {
    }
}
