using System.Collections.Generic;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A parameter holding element limits.
    /// </summary>
    public interface IElementLimitListParameter
    {
        List<IElementLimit> Value { get; }
    }
}
