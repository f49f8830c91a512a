namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Base of the results of the mass calculator; they are IMassCalculatorResults.
    /// </summary>
    public abstract class MassCalculatorResults
    {
    }
}
