namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Which text of an enum value is wanted.
    /// </summary>
    public enum StringType
    {
        /// <summary>The name in words, e.g. "Total Ion Chrom".</summary>
        DisplayName,
        /// <summary>The name as declared, e.g. "TotalIonChrom".</summary>
        ShortDisplayName
    }

    /// <summary>
    /// The letter case of an enum text.
    /// </summary>
    public enum StringCasing
    {
        TitleCase,
        Uppercase
    }
}
