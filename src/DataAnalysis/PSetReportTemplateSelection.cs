/*
 * Holds the report template choices of a method as twelve string parameters, each starting as an
 * empty string and added in a fixed order under its own usage key. Each typed property reads and
 * writes through the base class's GetValue and SetValue, which find the parameter by usage key, so
 * a property's key string must match the one passed to Add exactly. The available templates are a
 * separate plain property, not a parameter.
 */
namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The report templates chosen in the method; the template names are its parameters, so the
    /// method report lists them.
    /// </summary>
    public class PSetReportTemplateSelection : ParameterSet, IPSetReportTemplateSelection
    {
        /// <summary>
        /// Passes the method's report-style usage key, so QualDAMethod's indexer finds this set
        /// under that key.
        /// </summary>
        public PSetReportTemplateSelection()
            : base(QualDAMethod.ParamKeyReportStyleselection, "Report template selection")
        {
            // The order of these Add calls is the order in which the set enumerates its
            // parameters. A key renamed here must also be renamed in its property below; otherwise
            // the indexer returns null and GetValue or SetValue throws when it casts and
            // dereferences that null.
            Add(new Parameter("ReportTemplateFolderPath", "Report template folder", string.Empty));
            Add(new Parameter("AnalysisReportTemplate", "Analysis report template", string.Empty));
            Add(new Parameter("AnalysisReportTemplateXSL", "Analysis report template (XSL)", string.Empty));
            Add(new Parameter("CompoundReportTemplate", "Compound report template", string.Empty));
            Add(new Parameter("CompoundReportTemplateXSL", "Compound report template (XSL)", string.Empty));
            Add(new Parameter("DAMethodReportTemplate", "Method report template", string.Empty));
            Add(new Parameter("DAMethodReportTemplateXSL", "Method report template (XSL)", string.Empty));
            Add(new Parameter("AcqMethodReportTemplate", "Acquisition method report template", string.Empty));
            Add(new Parameter("TableWindowReportTemplate", "Table report template", string.Empty));
            Add(new Parameter("RawDataReportTemplate", "Raw data report template", string.Empty));
            Add(new Parameter("PlotWindowReportTemplate", "Plot report template", string.Empty));
            Add(new Parameter("MSTuneReportTemplate", "MS tune report template", string.Empty));
        }

        /// <summary>
        /// Not added to the parameter list, so it takes no part in the set's validation or
        /// enumeration.
        /// </summary>
        public IPSetAvailableReportTemplates PSetAvailableReportTemplates { get; set; }

        public string ReportTemplateFolderPath
        {
            // The stored value starts as string.Empty; SetValue stores whatever it is given,
            // including null, which this cast returns unchanged as null.
            get { return (string)GetValue("ReportTemplateFolderPath"); }
            set { SetValue("ReportTemplateFolderPath", value); }
        }

        public string AnalysisReportTemplate
        {
            get { return (string)GetValue("AnalysisReportTemplate"); }
            set { SetValue("AnalysisReportTemplate", value); }
        }

        /// <summary>
        /// The XSL variants are parameters separate from the plain template names, so setting one
        /// leaves the other unchanged.
        /// </summary>
        public string AnalysisReportTemplateXSL
        {
            get { return (string)GetValue("AnalysisReportTemplateXSL"); }
            set { SetValue("AnalysisReportTemplateXSL", value); }
        }

        public string CompoundReportTemplate
        {
            get { return (string)GetValue("CompoundReportTemplate"); }
            set { SetValue("CompoundReportTemplate", value); }
        }

        public string CompoundReportTemplateXSL
        {
            get { return (string)GetValue("CompoundReportTemplateXSL"); }
            set { SetValue("CompoundReportTemplateXSL", value); }
        }

        public string DAMethodReportTemplate
        {
            get { return (string)GetValue("DAMethodReportTemplate"); }
            set { SetValue("DAMethodReportTemplate", value); }
        }

        public string DAMethodReportTemplateXSL
        {
            get { return (string)GetValue("DAMethodReportTemplateXSL"); }
            set { SetValue("DAMethodReportTemplateXSL", value); }
        }

        public string AcqMethodReportTemplate
        {
            get { return (string)GetValue("AcqMethodReportTemplate"); }
            set { SetValue("AcqMethodReportTemplate", value); }
        }

        public string TableWindowReportTemplate
        {
            get { return (string)GetValue("TableWindowReportTemplate"); }
            set { SetValue("TableWindowReportTemplate", value); }
        }

        public string RawDataReportTemplate
        {
            get { return (string)GetValue("RawDataReportTemplate"); }
            set { SetValue("RawDataReportTemplate", value); }
        }

        public string PlotWindowReportTemplate
        {
            get { return (string)GetValue("PlotWindowReportTemplate"); }
            set { SetValue("PlotWindowReportTemplate", value); }
        }

        public string MSTuneReportTemplate
        {
            get { return (string)GetValue("MSTuneReportTemplate"); }
            set { SetValue("MSTuneReportTemplate", value); }
        }
    }
}
