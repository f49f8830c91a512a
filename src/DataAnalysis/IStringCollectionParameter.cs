using System.Collections.Generic;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A parameter holding a list of strings.
    /// </summary>
    public interface IStringCollectionParameter
    {
        List<string> Value { get; }
    }
}
