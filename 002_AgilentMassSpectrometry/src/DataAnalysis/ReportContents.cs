namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// What a report command reports.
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
        Sample,
        QualityAnalysisHeader,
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
