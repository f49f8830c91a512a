/*
 * Holds the settings of the compound report, all read-only. Most are on/off switches for sections
 * of the report, plus the sort key and direction of the compound table and two zoom paddings for
 * spectra.
 */
namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// What the compound report shows and how it sorts and zooms.
    /// </summary>
    public interface IPSetCompoundReportSettings
    {
        bool ShowCompoundTable { get; }
        bool ShowUserChromatograms { get; }
        bool ExcludeUnIdentifiedCompoundsDetails { get; }
        /// <summary>
        /// SortCpdTableBy gives the attribute and SortIncreasing the direction that together set
        /// the compound table's order.
        /// </summary>
        ResultAttribute SortCpdTableBy { get; }
        bool SortIncreasing { get; }
        bool ShowCpdChroms { get; }
        bool OverlayCpdChroms { get; }
        bool ShowFullMSSpectrum { get; }
        bool ShowZoomedInMSSpectrum { get; }
        bool ShowFullMSMSSpectrum { get; }
        bool ShowMSPeakTable { get; }
        bool ShowMSMSPeakTable { get; }
        bool ShowPredictedIsotopeTable { get; }
        bool OverlayIsotopePredictions { get; }
        bool ShowLibrarySpectrum { get; }
        bool ShowDifferenceSpectrum { get; }
        /// <summary>
        /// Both paddings are plain doubles; the interface gives no unit or range for them.
        /// </summary>
        double LeftZoomPadding { get; }
        double RightZoomPadding { get; }
    }
}
