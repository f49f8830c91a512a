using System.Collections.Generic;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A named set of parameters, enumerated in their order and found by usage key.
    /// </summary>
    public interface IParameterSet : IParameter, IEnumerable<IParameter>
    {
        /// <summary>
        /// The parameter of that usage key, or null.
        /// </summary>
        IParameter this[string usageKey] { get; }
    }
}
