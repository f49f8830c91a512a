namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The engine that renders report templates: Excel, or XSL (XSLT 1.1).
    /// </summary>
    public enum ReportTemplateEngine
    {
        Excel,
        XSL,
        XSLT_11_Engine = XSL
    }
}
