namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The results of the mass calculator.
    /// </summary>
    public interface IMassCalculatorResults
    {
        int Count { get; }
        object this[int index] { get; }
    }
}
