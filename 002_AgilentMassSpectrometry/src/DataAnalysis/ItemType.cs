namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The kind of a data item.
    /// </summary>
    public enum ItemType
    {
        File,
        Category,
        Chromatogram,
        ExtractedChromatogram,
        TotalSpecTrace,
        Spectrum,
        MassSpectrum,
        Compound,
        SpeciesCompound,
        SequenceResult
    }
}
