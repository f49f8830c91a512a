namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The kind of report; the second name of a pair is the one the generators pass.
    /// </summary>
    public enum ReportStyleType
    {
        Results,
        QualitativeResults,
        QuantitativeResults,
        ChromatogramResultsReport,
        DAMethod,
        MSTune,
        TICAccuracyReport,
        AnalysisReport = TICAccuracyReport,
        SpectrumAccuracyReport,
        Interactive = SpectrumAccuracyReport,
        AcquisitionMethodReport,
        AcqMethod = AcquisitionMethodReport,
        DAMethodSummaryReport,
        ProteinTableReport,
        GraphicReport,
        ArcherChromSpecReport,
        ArcherCompoundReport,
        ArcherCustomReport
    }
}
