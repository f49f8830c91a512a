using System.Collections.Generic;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The algorithm that produced a data object, with its parameter sets.
    /// </summary>
    public interface IAlgorithmInfo
    {
        IEnumerable<IParameterSet> ParameterSets { get; }
    }
}
