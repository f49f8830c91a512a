namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// How an x/y data object was processed.
    /// </summary>
    public interface IXYProcessingHistory
    {
        IAlgorithmInfo AlgorithmInfo { get; }
    }
}
