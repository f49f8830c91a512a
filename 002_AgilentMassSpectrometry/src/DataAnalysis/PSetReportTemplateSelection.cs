namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The report templates chosen in the method.
    /// </summary>
    public class PSetReportTemplateSelection : ParameterSet, IPSetReportTemplateSelection
    {
        public PSetReportTemplateSelection()
            : base(QualDAMethod.ParamKeyReportStyleselection, "Report template selection")
        {
        }

        public string ReportTemplateFolderPath { get; set; }
        public IPSetAvailableReportTemplates PSetAvailableReportTemplates { get; set; }
        public string AnalysisReportTemplate { get; set; }
        public string AnalysisReportTemplateXSL { get; set; }
        public string CompoundReportTemplate { get; set; }
        public string CompoundReportTemplateXSL { get; set; }
        public string DAMethodReportTemplate { get; set; }
        public string DAMethodReportTemplateXSL { get; set; }
        public string AcqMethodReportTemplate { get; set; }
        public string TableWindowReportTemplate { get; set; }
        public string RawDataReportTemplate { get; set; }
        public string PlotWindowReportTemplate { get; set; }
        public string MSTuneReportTemplate { get; set; }
    }
}
