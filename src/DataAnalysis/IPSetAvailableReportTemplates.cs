namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The report templates installed, and the engine that renders them.
    /// </summary>
    public interface IPSetAvailableReportTemplates
    {
        ReportTemplateEngine Engine { get; }
        bool CheckReportTemplate(string templateName);
    }
}
