namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Base of the results of the standalone formula calculator; they are IFormulaCalculatorResults.
    /// </summary>
    public abstract class FormulaCalculatorResults
    {
    }
}
