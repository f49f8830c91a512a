/*
 * Names the template chosen for each report kind. The analysis, compound and DA method reports
 * each have a template and an XSL entry; the acquisition method report has only a template.
 */
namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The report templates chosen in the method.
    /// </summary>
    public interface IPSetReportTemplateSelection
    {
        string ReportTemplateFolderPath { get; }
        /// <summary>
        /// Gives the installed templates and the engine that renders them.
        /// </summary>
        IPSetAvailableReportTemplates PSetAvailableReportTemplates { get; }
        string AnalysisReportTemplate { get; }
        string AnalysisReportTemplateXSL { get; }
        string CompoundReportTemplate { get; }
        string CompoundReportTemplateXSL { get; }
        string DAMethodReportTemplate { get; }
        string DAMethodReportTemplateXSL { get; }
        string AcqMethodReportTemplate { get; }
    }
}
