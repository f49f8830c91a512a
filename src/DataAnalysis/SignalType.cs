namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// How the signal of a signal-to-noise result is defined.
    /// </summary>
    public enum SignalType
    {
    }
}
