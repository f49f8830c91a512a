namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The group of the host's data tree a data item belongs to.
    /// </summary>
    public enum ItemGroup
    {
        DataFiles,
        UserChromatograms,
        Chromatograms = UserChromatograms,
        Chromatograms_RawData = UserChromatograms,
        RawData = UserChromatograms,
        UserSpectra,
        Compound,
        CompoundGroup = Compound,
        Compounds = Compound,
        SourceSpectra,
        SpecSearchResults,
        MzExtracted,
        Deconvolution,
        ProteinDeconvolution,
        SequenceGroup,
        AcqMethod
    }
}
