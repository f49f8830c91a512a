namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The kind of a data item; the report code names one kind of item by several names.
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
