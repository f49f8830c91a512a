namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The kind of a data item. The report code names one kind of item by several names: the
    /// queries ask for Chromatogram, MassSpectrum and TotalSpecTrace items that the plot and
    /// peak-table code then handles as ExtractedChromatogram and Spectrum.
    /// </summary>
    public enum ItemType
    {
        File,
        Category,
        Chromatogram,
        ExtractedChromatogram = Chromatogram,
        Spectrum,
        TotalSpecTrace = Spectrum,
        MassSpectrum = Spectrum,
        Compound,
        SpeciesCompound = Compound,
        SequenceResult
    }
}
