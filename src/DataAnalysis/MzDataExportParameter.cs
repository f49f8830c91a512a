/*
 * Holds the settings of an mzData export as plain auto-properties with no checks; MzDataExport
 * reads only FileName, which must be non-empty when an export begins.
 */
using Agilent.MassSpectrometry.DataAnalysis.MsPeak;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The settings of an mzData export.
    /// </summary>
    public class MzDataExportParameter : IMzDataExportParameter
    {
        public string FileName { get; set; }
        public bool UseDefaultFileName { get; set; }
        public IPSetChargeStateAssignment MsChargeStateParameters { get; set; }
        public IPSetChargeStateAssignment MsMsChargeStateParameters { get; set; }
        public IPSetPeakFilter MsPeakFilters { get; set; }
        public IPSetPeakFilter MsMsPeakFilters { get; set; }
        public IPSetMzDataExportOptions MzDataExportOptions { get; set; }
        public IPSetTofPeakFinder TofPeakFindParameters { get; set; }
    }
}
