/*
 * Holds read-write settings for an mzData export: the file name or the default-name choice, charge
 * state and peak filter sets kept separately for MS and MS/MS, export options and TOF peak
 * finding.
 */
using Agilent.MassSpectrometry.DataAnalysis.MsPeak;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The settings of an mzData export.
    /// </summary>
    public interface IMzDataExportParameter
    {
        string FileName { get; set; }
        bool UseDefaultFileName { get; set; }
        IPSetChargeStateAssignment MsChargeStateParameters { get; set; }
        IPSetChargeStateAssignment MsMsChargeStateParameters { get; set; }
        IPSetPeakFilter MsPeakFilters { get; set; }
        IPSetPeakFilter MsMsPeakFilters { get; set; }
        IPSetMzDataExportOptions MzDataExportOptions { get; set; }
        IPSetTofPeakFinder TofPeakFindParameters { get; set; }
    }
}
