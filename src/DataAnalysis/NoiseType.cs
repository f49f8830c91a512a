namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The kind of noise of a signal-to-noise result.
    /// </summary>
    public enum NoiseType
    {
    }
}
