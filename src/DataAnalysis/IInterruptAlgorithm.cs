namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// An algorithm that reports its progress and can be cancelled.
    /// </summary>
    public interface IInterruptAlgorithm
    {
        event ProgressEventHandler ProgressEvent;
        CancelIndicator CancelIndicator { get; set; }
    }
}
