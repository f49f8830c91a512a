using System.Xml;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The page options of a plot window report.
    /// </summary>
    public interface IPSetPlotWindowReportOptions : IParameterSet
    {
        ReportOrientationType ReportOrientation { get; }
        bool IncludeHeader { get; }
        bool IncludeFooter { get; }
        void WriteXml(XmlWriter writer);
    }
}
