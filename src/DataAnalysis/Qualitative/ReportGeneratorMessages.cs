/*
 * Numbers the report generator's messages. Members after the value 2 count upward implicitly, so
 * the explicit 9 matches the running sequence.
 */
namespace Agilent.MassSpectrometry.DataAnalysis.Qualitative
{
	public enum ReportGeneratorMessages
	{
		ReportGenerationFailed_0_ForFile_1 = 0,
		ReportGenerationFailed_0 = 1,
		ReportFormatingFailedWithError_0_Log_1 = 2,
		NoOutputCreated,
		FileAccessFailedWithError_0,
		AcquisitionMethodFileNotFoundInside_0,
		NoDataSelectedForReport,
		Showing_0_of_Total_1_Cpds,
		Excel_Not_Installed = 9,
		ReportFailedWithLog_0,
		ExcelAddinNotInstalled,
		/// <summary>
		/// Jumps to 20, leaving 12 through 19 unused.
		/// </summary>
		ReportGenerationFailed_0_Log_1 = 20
	}
}
