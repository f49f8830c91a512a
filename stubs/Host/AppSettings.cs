// Stand-in for the parameter sets the host application keeps in its settings and methods (not
// this project's code): report options, intermediate data folder, peak labels, report templates,
// mzData export, sequence matching, plot lines and element limits.
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using Agilent.MassSpectrometry.DataAnalysis.MsPeak;

namespace Agilent.MassSpectrometry.DataAnalysis.Host
{
    /// <summary>
    /// A parameter set of the given parameters.
    /// </summary>
    public class SettingsSet : ParameterSet
    {
        public SettingsSet(string usageKey, string displayName, params IParameter[] parameters)
            : base(usageKey, displayName)
        {
            Parameters.AddRange(parameters);
        }
    }

    /// <summary>
    /// The plot window report options, written to the report's options file.
    /// </summary>
    public class PlotWindowReportOptions : SettingsSet, IPSetPlotWindowReportOptions
    {
        public PlotWindowReportOptions()
            : base(QualAppSettingsMethod.ParamKeyPlotReportOptions, "Plot report options",
                   new Parameter("ReportOrientation", "Orientation", ReportOrientationType.Portrait),
                   new Parameter("IncludeHeader", "Include header", true),
                   new Parameter("IncludeFooter", "Include footer", true))
        {
        }

        public ReportOrientationType ReportOrientation
        {
            get { return (ReportOrientationType)GetValue("ReportOrientation"); }
            set { SetValue("ReportOrientation", value); }
        }

        public bool IncludeHeader
        {
            get { return (bool)GetValue("IncludeHeader"); }
            set { SetValue("IncludeHeader", value); }
        }

        public bool IncludeFooter
        {
            get { return (bool)GetValue("IncludeFooter"); }
            set { SetValue("IncludeFooter", value); }
        }

        /// <summary>
        /// Writes an element named by the usage key holding one element per parameter.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(UsageKey);
            foreach (IParameter parameter in this)
            {
                writer.WriteElementString(parameter.UsageKey, parameter.ValueString);
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Where the intermediate report files are written and whether they are kept.
    /// </summary>
    public class IntermediateReportData : SettingsSet, IPSetIntermediateReportData
    {
        public IntermediateReportData(string intermediateDataLocation)
            : base(QualAppSettingsMethod.ParamKeyIntermediateReportData, "Intermediate report data")
        {
            IntermediateDataLocation = intermediateDataLocation;
        }

        public string IntermediateDataLocation { get; set; }
        public bool KeepIntermediateReportDirectories { get; set; }
    }

    /// <summary>
    /// How peaks are labelled in plots.
    /// </summary>
    public class PeakLabel : SettingsSet, IPSetPeakLabel
    {
        public PeakLabel(string usageKey)
            : base(usageKey, "Peak labels")
        {
        }

        public bool VerticalLabels { get; set; }
        public bool LabelTopPlotOnly { get; set; }
        public bool AllowLabelCollisions { get; set; }
    }

    /// <summary>
    /// The report templates of a folder and the engine that renders them.
    /// </summary>
    public class AvailableReportTemplates : IPSetAvailableReportTemplates
    {
        private PSetReportTemplateSelection m_Selection;

        public AvailableReportTemplates(PSetReportTemplateSelection selection)
        {
            m_Selection = selection;
        }

        public ReportTemplateEngine Engine { get; set; }

        /// <summary>
        /// True when the template folder holds a file of that name, with or without extension.
        /// </summary>
        public bool CheckReportTemplate(string templateName)
        {
            string folder = m_Selection.ReportTemplateFolderPath;
            return !string.IsNullOrEmpty(templateName) && Directory.Exists(folder)
                && Directory.GetFiles(folder).Any(file => Path.GetFileName(file) == templateName || Path.GetFileNameWithoutExtension(file) == templateName);
        }
    }

    /// <summary>
    /// The settings of the mzData export: charge state assignment, peak filters, export options
    /// and TOF peak finding.
    /// </summary>
    public class MzDataSettings : SettingsSet, IPSetChargeStateAssignment, IPSetPeakFilter, IPSetTofPeakFinder, IPSetMzDataExportOptions
    {
        public MzDataSettings(string usageKey)
            : base(usageKey, "mzData export")
        {
        }
    }

    /// <summary>
    /// Where the sequences or masses to match come from.
    /// </summary>
    public class MatchingSource : SettingsSet, IPSetMatchingSource
    {
        public MatchingSource()
            : base(QualDAMethod.ParamKeySequenceMatching_Source, "Sequence matching source")
        {
            Masses = new List<double>();
        }

        public MatchSource Source { get; set; }
        public bool UseMasses { get; set; }
        public List<double> Masses { get; set; }
    }

    /// <summary>
    /// A plot line of one colour.
    /// </summary>
    public class LineDefinition : ILineDefinition
    {
        public LineDefinition(Color color)
        {
            Color = color;
        }

        public Color Color { get; private set; }
    }

    /// <summary>
    /// The allowed count range of an element in the formulas the calculator tries.
    /// </summary>
    public class ElementLimit : IElementLimit
    {
        public ElementLimit(string element, int minimumNumber, int maximumNumber)
        {
            Element = element;
            MinimumNumber = minimumNumber;
            MaximumNumber = maximumNumber;
        }

        public string Element { get; private set; }
        public int MinimumNumber { get; private set; }
        public int MaximumNumber { get; private set; }
    }
}
