using System.Collections;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Walks the parameter sets of a method.
    /// </summary>
    public interface IParameterSetEnumerator : IEnumerator, IEnumerable
    {
        IParameterSet ParameterSet { get; }
    }
}
