/*
 * Holds the settings of one report command: its contents, destination, template, table, plot and
 * column choices, and a spectral peak limit. Some members have setters and others do not.
 */
using System.Collections.Generic;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The settings of one report command: what to report, where to and how.
    /// </summary>
    public interface IPSetReportCommand
    {
        /// <summary>
        /// Returns object, so a caller must cast the result back.
        /// </summary>
        object Clone();
        ReportDestination SelectedDestination { get; }
        ReportContents SelectedContents { get; set; }
        ContentToInclude ResultsToInclude { get; set; }
        string DestinationPath { get; set; }
        bool UseDefaultFilename { get; set; }
        bool OverwriteExistingData { get; set; }
        string Delimiter { get; }
        string SelectedTemplate { get; }
        string TableTitle { get; }
        object TableObject { get; }
        int DataItemID { get; }
        long TopPlotID { get; }
        bool UseBlockingCall { get; }
        bool ShowOverlayedSignals { get; }
        bool OnlyVisibleColumns { get; }
        List<string> ColumnNames { get; }
        bool EnableSpectralPeakLimit { get; }
        /// <summary>
        /// The limit has a setter, but its switch, EnableSpectralPeakLimit, is read-only.
        /// </summary>
        long SpectralPeakLimit { get; set; }
    }
}
