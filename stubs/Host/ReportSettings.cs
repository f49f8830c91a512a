// Stand-in for the report parameter sets the host application hands to the report generators
// (not this project's code). Every property can be set, so the host (the example) sets them by
// name.
using System.Collections.Generic;

namespace Agilent.MassSpectrometry.DataAnalysis.Host
{
    /// <summary>
    /// What the export/report command reports and where.
    /// </summary>
    public class ReportCommand : IPSetReportCommand
    {
        public ReportCommand()
        {
            SelectedDestination = ReportDestination.HTMLExcel;
            SelectedContents = ReportContents.AllResults;
            ResultsToInclude = ContentToInclude.All_Results;
            UseDefaultFilename = true;
            Delimiter = ",";
            TableTitle = "Report";
            UseBlockingCall = true;
            ColumnNames = new List<string>();
            DataItemID = -1;
        }

        /// <summary>
        /// A copy whose changes leave this one as it is.
        /// </summary>
        public object Clone()
        {
            ReportCommand copy = (ReportCommand)MemberwiseClone();
            copy.ColumnNames = new List<string>(ColumnNames);
            return copy;
        }

        public ReportDestination SelectedDestination { get; set; }
        public ReportContents SelectedContents { get; set; }
        public ContentToInclude ResultsToInclude { get; set; }
        public string DestinationPath { get; set; }
        public bool UseDefaultFilename { get; set; }
        public bool OverwriteExistingData { get; set; }
        public string Delimiter { get; set; }
        public string SelectedTemplate { get; set; }
        public string TableTitle { get; set; }
        public object TableObject { get; set; }
        public int DataItemID { get; set; }
        public long TopPlotID { get; set; }
        public bool UseBlockingCall { get; set; }
        public bool ShowOverlayedSignals { get; set; }
        public bool OnlyVisibleColumns { get; set; }
        public List<string> ColumnNames { get; set; }
        public bool EnableSpectralPeakLimit { get; set; }
        public long SpectralPeakLimit { get; set; }
    }

    /// <summary>
    /// How a qualitative report is output: printed, previewed, saved as .xls or .pdf.
    /// </summary>
    public class PrintQualReportOptions : IPSetPrintQualReportOptions
    {
        public PrintQualReportOptions()
        {
            PrinterName = "<Default>";
            SeparateReportPerDataFile = true;
            ContentToInclude = ContentToInclude.All_Results;
        }

        public ReportStyleType ReportType { get; set; }
        public bool PrintReport { get; set; }
        public bool PrintPreview { get; set; }
        public string PrinterName { get; set; }
        public bool SaveReport { get; set; }
        public bool SaveReportToPDF { get; set; }
        public string SpecifiedReportDirectory { get; set; }
        public bool SaveReportInsideDataFile { get; set; }
        public bool OverwriteExistingReport { get; set; }
        public bool SeparateReportPerDataFile { get; set; }
        public ContentToInclude ContentToInclude { get; set; }
    }

    /// <summary>
    /// Settings all qualitative reports share: page, sample information, plot limits, peak and
    /// hit limits.
    /// </summary>
    public class CommonReportSettings : IPSetCommonReportSettings
    {
        public CommonReportSettings()
        {
            PageSize = "Letter";
            ShowSampleInformation = true;
        }

        public ReportOrientationType Orientation { get; set; }
        public string PageSize { get; set; }
        public bool HideEmptyColumns { get; set; }
        public bool ShowSampleInformation { get; set; }
        public bool UseUserChromPlotLimits { get; set; }
        public IRange UserChromPlotLimits { get; set; }
        public bool UseCpdChromPlotLimits { get; set; }
        public IRange CpdChromPlotLimits { get; set; }
        public bool UseDeconvolutedSpectrumPlotLimits { get; set; }
        public IRange DeconvolutedSpectrumPlotLimits { get; set; }
        public bool UseUvSpectrumPlotLimits { get; set; }
        public IRange UvSpectrumPlotLimits { get; set; }
        public bool UseMsSpectrumPlotLimits { get; set; }
        public IRange MsSpectrumPlotLimits { get; set; }
        public bool UseMsMsSpectrumPlotLimits { get; set; }
        public IRange MsMsSpectrumPlotLimits { get; set; }
        public bool LimitChromPeaks { get; set; }
        public long MaxChromPeaks { get; set; }
        public bool LimitSpectrumPeaks { get; set; }
        public long MaxSpectrumPeaks { get; set; }
        public bool LimitIdentificationHits { get; set; }
        public long MaxIdentificationHits { get; set; }
    }

    /// <summary>
    /// What the analysis report shows.
    /// </summary>
    public class AnalysisReportSettings : IPSetAnalysisReportSettings
    {
        public AnalysisReportSettings()
        {
            ShowUserChromatograms = ShowChromPeakTables = ShowSignalToNoiseResultTables = true;
            ShowCpdChromatograms = ShowCpdSpectra = ShowCpdSpectraPeakTables = ShowCpdChromPeakTables = true;
            ShowUserSpectra = ShowSpecPeakTables = true;
        }

        public bool ShowUserChromatograms { get; set; }
        public bool ShowChromPeakTables { get; set; }
        public bool ShowSignalToNoiseResultTables { get; set; }
        public bool ShowCpdChromatograms { get; set; }
        public bool ShowCpdSpectra { get; set; }
        public bool ShowCpdSpectraPeakTables { get; set; }
        public bool ShowCpdChromPeakTables { get; set; }
        public bool ShowUserSpectra { get; set; }
        public bool ShowSpecPeakTables { get; set; }
        public bool ShowLibrarySpectrum { get; set; }
        public bool ShowDifferenceSpectrum { get; set; }
    }

    /// <summary>
    /// What the compound report shows and how its table is sorted.
    /// </summary>
    public class CompoundReportSettings : IPSetCompoundReportSettings
    {
        public CompoundReportSettings()
        {
            ShowCompoundTable = ShowCpdChroms = ShowFullMSSpectrum = ShowZoomedInMSSpectrum = true;
            ShowFullMSMSSpectrum = ShowMSPeakTable = ShowMSMSPeakTable = ShowPredictedIsotopeTable = true;
            SortCpdTableBy = ResultAttribute.StartTime;
            SortIncreasing = true;
            LeftZoomPadding = 1;
            RightZoomPadding = 5;
        }

        public bool ShowCompoundTable { get; set; }
        public bool ShowUserChromatograms { get; set; }
        public bool ExcludeUnIdentifiedCompoundsDetails { get; set; }
        public ResultAttribute SortCpdTableBy { get; set; }
        public bool SortIncreasing { get; set; }
        public bool ShowCpdChroms { get; set; }
        public bool OverlayCpdChroms { get; set; }
        public bool ShowFullMSSpectrum { get; set; }
        public bool ShowZoomedInMSSpectrum { get; set; }
        public bool ShowFullMSMSSpectrum { get; set; }
        public bool ShowMSPeakTable { get; set; }
        public bool ShowMSMSPeakTable { get; set; }
        public bool ShowPredictedIsotopeTable { get; set; }
        public bool OverlayIsotopePredictions { get; set; }
        public bool ShowLibrarySpectrum { get; set; }
        public bool ShowDifferenceSpectrum { get; set; }
        public double LeftZoomPadding { get; set; }
        public double RightZoomPadding { get; set; }
    }

    /// <summary>
    /// Which plots of the plot window are printed or previewed.
    /// </summary>
    public class PlotReportSettings : IPSetPlotReportSettings
    {
        public PlotReportSettings()
        {
            SelectedDestination = ReportDestination.Preview;
            DestinationPath = "<Default>";
            SelectedContents = ReportContents.AllChromatograms;
            ResultsToInclude = ContentToInclude.All_Results;
            VisibleDataItems = new int[0];
        }

        public ReportDestination SelectedDestination { get; set; }
        public string DestinationPath { get; set; }
        public ReportContents SelectedContents { get; set; }
        public ContentToInclude ResultsToInclude { get; set; }
        public bool ShowOverlayedSignals { get; set; }
        public bool ShowOnePlotPerPage { get; set; }
        public int[] VisibleDataItems { get; set; }
    }
}
