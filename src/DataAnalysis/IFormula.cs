using System.Collections.Generic;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A formula found by the formula calculator.
    /// </summary>
    public interface IFormula : IEnumerable<IFormulaMsDetail>
    {
        int Count { get; }
        IFormulaMsDetail this[int index] { get; }
        IResultAttributeDefinitions ListAttributeDefinitions { get; }
        List<IFormulaMsMsDetail> MsMsDetails { get; }
        bool Highlighted { get; }
    }
}
