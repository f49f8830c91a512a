namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// What the plot report shows and where it goes.
    /// </summary>
    public interface IPSetPlotReportSettings
    {
        ReportDestination SelectedDestination { get; }
        string DestinationPath { get; }
        ReportContents SelectedContents { get; }
        ContentToInclude ResultsToInclude { get; }
        bool ShowOverlayedSignals { get; }
        bool ShowOnePlotPerPage { get; }
        int[] VisibleDataItems { get; }
    }
}
