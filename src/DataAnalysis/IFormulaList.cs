using System.Collections.Generic;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The formulas found for one mass.
    /// </summary>
    public interface IFormulaList : IEnumerable<IFormula>
    {
        int Count { get; }
        IFormula this[int index] { get; }
        IResultAttributeDefinitions ListAttributeDefinitions { get; }
        IFormula BestFormula { get; }
    }
}
