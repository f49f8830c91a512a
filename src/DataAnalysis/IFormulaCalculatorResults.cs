using System.Collections.Generic;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The results of the formula calculator.
    /// </summary>
    public interface IFormulaCalculatorResults : IResult, IEnumerable<IFormulaList>
    {
        int Count { get; }
        IFormulaList this[int index] { get; }
        IFormulaList FirstListWithBest { get; }
    }
}
