/*
 * Gives read-only flags choosing which sections the analysis report shows: user and compound
 * chromatograms and spectra, their peak tables, signal-to-noise result tables, and library and
 * difference spectra.
 */
namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// What the analysis report shows.
    /// </summary>
    public interface IPSetAnalysisReportSettings
    {
        bool ShowUserChromatograms { get; }
        bool ShowChromPeakTables { get; }
        bool ShowSignalToNoiseResultTables { get; }
        bool ShowCpdChromatograms { get; }
        bool ShowCpdSpectra { get; }
        bool ShowCpdSpectraPeakTables { get; }
        bool ShowCpdChromPeakTables { get; }
        bool ShowUserSpectra { get; }
        bool ShowSpecPeakTables { get; }
        bool ShowLibrarySpectrum { get; }
        bool ShowDifferenceSpectrum { get; }
    }
}
