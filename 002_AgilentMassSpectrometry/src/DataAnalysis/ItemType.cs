namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The kind of a data item. The queries ask for Chromatogram and MassSpectrum items that the
    /// plot and peak-table code then handles as ExtractedChromatogram and Spectrum: each pair is
    /// one kind.
    /// </summary>
    public enum ItemType
    {
        File,
        Category,
        ExtractedChromatogram,
        Chromatogram = ExtractedChromatogram,
        TotalSpecTrace,
        Spectrum,
        MassSpectrum = Spectrum,
        Compound,
        SpeciesCompound,
        SequenceResult
    }
}
