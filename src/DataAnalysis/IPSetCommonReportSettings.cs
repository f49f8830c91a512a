/*
 * Holds the page, plot-limit and table-limit settings that every qualitative report shares. Each
 * plot limit and each count limit is a pair of members: a Use or Limit flag, then the range or
 * maximum that goes with it. Orientation is the only member with a setter; every other member is
 * read-only.
 */
namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The settings every qualitative report shares: page, plot limits and table limits.
    /// </summary>
    public interface IPSetCommonReportSettings
    {
        ReportOrientationType Orientation { get; set; }
        string PageSize { get; }
        bool HideEmptyColumns { get; }
        bool ShowSampleInformation { get; }
        bool UseUserChromPlotLimits { get; }
        /// <summary>
        /// Pairs with UseUserChromPlotLimits above; the same flag-then-range pattern repeats for
        /// each plot kind that follows.
        /// </summary>
        IRange UserChromPlotLimits { get; }
        bool UseCpdChromPlotLimits { get; }
        IRange CpdChromPlotLimits { get; }
        bool UseDeconvolutedSpectrumPlotLimits { get; }
        IRange DeconvolutedSpectrumPlotLimits { get; }
        bool UseUvSpectrumPlotLimits { get; }
        IRange UvSpectrumPlotLimits { get; }
        bool UseMsSpectrumPlotLimits { get; }
        IRange MsSpectrumPlotLimits { get; }
        bool UseMsMsSpectrumPlotLimits { get; }
        IRange MsMsSpectrumPlotLimits { get; }
        bool LimitChromPeaks { get; }
        /// <summary>
        /// Each maximum is a long and pairs with the Limit flag on the line before it; the
        /// interface puts no bound on its value.
        /// </summary>
        long MaxChromPeaks { get; }
        bool LimitSpectrumPeaks { get; }
        long MaxSpectrumPeaks { get; }
        bool LimitIdentificationHits { get; }
        long MaxIdentificationHits { get; }
    }
}
