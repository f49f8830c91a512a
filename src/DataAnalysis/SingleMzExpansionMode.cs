namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// How a single m/z value is widened into a range.
    /// </summary>
    public enum SingleMzExpansionMode
    {
        /// <summary>A width in m/z around the value.</summary>
        Width,
        /// <summary>A width in ppm of the value.</summary>
        Ppm,
        /// <summary>Separate widths below and above the value.</summary>
        Asymmetric
    }
}
