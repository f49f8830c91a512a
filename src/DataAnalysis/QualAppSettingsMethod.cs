/*
 * Usage keys under which the application's settings parameter sets are stored and looked up;
 * PSetMSAnnotation uses the spectrum-annotations key.
 */
namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Usage keys of the qualitative application's settings parameter sets.
    /// </summary>
    public static class QualAppSettingsMethod
    {
        /// <summary>
        /// These are static readonly fields rather than constants, so code compiled against them
        /// reads the current value at run time.
        /// </summary>
        public static readonly string ParamKeyIntermediateReportData = "IntermediateReportData";
        public static readonly string ParamKeyPlotReportOptions = "PlotReportOptions";
        public static readonly string ParamKeyChromatogramAnnotations = "ChromatogramAnnotations";
        public static readonly string ParamKeySpectrumAnnotations = "SpectrumAnnotations";
        public static readonly string ParamKeyChromPeakLabel = "ChromPeakLabel";
        public static readonly string ParamKeyMsPeakLabel = "MsPeakLabel";
        public static readonly string ParamKeyDeconvolutedPeakLabel = "DeconvolutedPeakLabel";
    }
}
