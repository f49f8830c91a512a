namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The ion polarity a chromatogram is extracted from.
    /// </summary>
    public enum IonPolarity
    {
        Both,
        Positive,
        Negative
    }
}
