namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The settings of the standalone formula calculator.
    /// </summary>
    public class PSetStandaloneFormulaCalculator : ParameterSet
    {
        public PSetStandaloneFormulaCalculator()
            : base("StandaloneFormulaCalculator", "Formula calculator")
        {
        }
    }
}
