namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The display precision of a value.
    /// </summary>
    public interface IPrecisionInfo
    {
        long Digits { get; }
        DisplayPrecisionType PrecisionType { get; }
    }
}
