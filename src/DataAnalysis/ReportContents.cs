namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// What a report command reports; the sample writers test SampleInfo under the names Sample
    /// and QualityAnalysisHeader.
    /// </summary>
    public enum ReportContents
    {
        AllResults,
        Chromatograms,
        BasePeakChromatograms,
        ChromatogramPeaks,
        MassSpectra,
        ExtractedSpectra,
        PeakSpectra,
        SpectrumPeaks,
        CompoundTable,
        FormulaResults,
        FormulaResultsNoAccurateMass,
        MassResults,
        MSMS,
        MSActuals,
        RawData,
        SampleInfo,
        Sample = SampleInfo,
        QualityAnalysisHeader = SampleInfo,
        DaMethod,
        AcqMethod,
        TraceAssociations,
        AllChromatograms,
        AllSpectra,
        Spectrum_BetweenMarkers,
        Spectrum_WholeXrange,
        Deconvolution_Plot,
        CustomPlotArea
    }
}
