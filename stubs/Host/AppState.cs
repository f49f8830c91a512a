// Stand-in for the host application's state (not this project's code): its data items, its
// parameter sets (current data analysis method and application settings) and error reporting.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace Agilent.MassSpectrometry.DataAnalysis.Host
{
    /// <summary>
    /// The data items of the loaded analyses and the parameter sets by usage key. The data
    /// analysis method is the folder methodPath; its method.xml, when there, gives the formula
    /// calculator's element limits as ElementLimit elements (Element, Min, Max), the sequences to
    /// match as Sequence elements (see AnalysisLoader.ReadSequence) and the modification profiles
    /// of the chemical data dictionary as ModificationProfile elements (Id, a GUID, and Name).
    /// </summary>
    public class AppState : IAppState
    {
        private List<DataItem> m_Items = new List<DataItem>();
        private Dictionary<string, IParameterSet> m_ParameterSets = new Dictionary<string, IParameterSet>();
        private QualDAMethod m_DAMethod;
        private List<DataItem> m_MethodItems = new List<DataItem>();

        public AppState(string methodPath, string templateFolderPath, string intermediateDataLocation)
        {
            PSetReportTemplateSelection templates = new PSetReportTemplateSelection();
            templates.ReportTemplateFolderPath = templateFolderPath;
            templates.PSetAvailableReportTemplates = new AvailableReportTemplates(templates);
            templates.AnalysisReportTemplate = templates.AnalysisReportTemplateXSL = "AnalysisReport";
            templates.CompoundReportTemplate = templates.CompoundReportTemplateXSL = "CompoundReport";
            templates.DAMethodReportTemplate = templates.DAMethodReportTemplateXSL = "DAMethodReport";
            templates.AcqMethodReportTemplate = "AcqMethodReport";
            templates.TableWindowReportTemplate = "TableWindowReport";
            templates.RawDataReportTemplate = "RawDataReport";
            templates.PlotWindowReportTemplate = "PlotWindowReport";
            templates.MSTuneReportTemplate = "MSTuneReport";

            List<XmlElement> method = MethodElements(methodPath);
            List<IParameterSet> methodSets = new List<IParameterSet>
            {
                templates,
                new SettingsSet("FormulaCalculator", "Formula calculator",
                    new ElementLimitListParameter("ElementLimits", "Element limits", method.Where(element => element.Name == "ElementLimit").Select(element => (IElementLimit)new ElementLimit(element.GetAttribute("Element"),
                        int.Parse(element.GetAttribute("Min"), CultureInfo.InvariantCulture),
                        int.Parse(element.GetAttribute("Max"), CultureInfo.InvariantCulture))).ToList())),
                new MatchingSource(),
                new SequenceList(method.Where(element => element.Name == "Sequence").Select(AnalysisLoader.ReadSequence)),
                new MzDataSettings(QualDAMethod.ParamKeyMzDataChargeStateAssignment),
                new MzDataSettings(QualDAMethod.ParamKeyMzDataMSMSChargeStateAssignment),
                new MzDataSettings(QualDAMethod.ParamKeyMzDataPeakFilters),
                new MzDataSettings(QualDAMethod.ParamKeyMzDataMSMSPeakFilters),
                new MzDataSettings(QualDAMethod.ParamKeyMzDataExportOptions),
                new MzDataSettings(QualDAMethod.ParamKeyMzDataTofPeakFinder)
            };
            m_DAMethod = new QualDAMethod(methodPath, false, methodSets);
            // The method editor's items (group AcqMethod), one per parameter set of the method,
            // numbered down from -2 so that the ids of the analyses' items stay as they are.
            foreach (IParameterSet set in methodSets)
            {
                int itemID = -2 - m_MethodItems.Count;
                m_MethodItems.Add(new DataItem(itemID, -1, itemID, ItemType.File, ItemGroup.AcqMethod,
                    new SettingsEditorItem(new[] { set.UsageKey }), new DisplayPreferences(set.DisplayName, true, false, null, null)));
            }

            PSetLineDefinitions lines = new PSetLineDefinitions();
            foreach (Color color in new[] { Color.Blue, Color.Red, Color.Green, Color.DarkOrange, Color.Purple, Color.Teal })
                lines.LineDefinitions.Add(new LineDefinition(color));
            lines.BaselineLineDefinition = new LineDefinition(Color.Gray);
            lines.BestIsotopePatternLineDefinition = new LineDefinition(Color.Red);

            IEnumerable<IParameterSet> appSets = new IParameterSet[]
            {
                new IntermediateReportData(intermediateDataLocation),
                new PlotWindowReportOptions(),
                new PSetMassCalculator(),
                new PSetChromAnnotation(),
                new PSetMSAnnotation(),
                new PeakLabel(QualAppSettingsMethod.ParamKeyChromPeakLabel),
                new PeakLabel(QualAppSettingsMethod.ParamKeyMsPeakLabel),
                new PeakLabel(QualAppSettingsMethod.ParamKeyDeconvolutedPeakLabel),
                lines
            };
            foreach (IParameterSet set in methodSets.Concat(appSets))
            {
                m_ParameterSets.Add(set.UsageKey, set);
            }
            ThreadErrorReporter = new ConsoleErrorReporter();
            ChemDataDictionaryStore.Dictionary = new ChemDataDictionary(method.Where(element => element.Name == "ModificationProfile")
                .Select(element => new ModificationProfile(new Guid(element.GetAttribute("Id")), element.GetAttribute("Name"))));
        }

        /// <summary>
        /// Every parameter set, for the host to change their settings.
        /// </summary>
        public IEnumerable<IParameterSet> ParameterSets
        {
            get { return m_ParameterSets.Values; }
        }

        /// <summary>
        /// Set when the method has unsaved changes.
        /// </summary>
        public bool DAMethodDirty { get; set; }

        public IParameterSet GetParameterSet(string usageKey)
        {
            IParameterSet set;
            return m_ParameterSets.TryGetValue(usageKey, out set) ? set : null;
        }

        public IParameterSet GetParameterSetNoValidate(string usageKey)
        {
            return GetParameterSet(usageKey);
        }

        public IDataItem[] QueryForDataItems(IDataItemQueryGenerator query)
        {
            return m_Items.Concat(m_MethodItems).Where(item => query.Matches(item.AttributeValue)).ToArray<IDataItem>();
        }

        /// <summary>
        /// The item of that id, or null.
        /// </summary>
        public IDataItem GetDataItem(int itemId)
        {
            return m_Items.FirstOrDefault(item => item.ItemID == itemId);
        }

        public List<IDataItem> GetChildDataItems(int itemId)
        {
            return m_Items.Where(item => item.ParentID == itemId).ToList<IDataItem>();
        }

        public string GetAttributeValue(int itemId, string attributeName)
        {
            return m_Items.First(item => item.ItemID == itemId).AttributeValue(attributeName);
        }

        public IDAMethod CurrentDAMethod
        {
            get { return m_DAMethod; }
        }

        public bool IsCurrentDAMethodDirty()
        {
            return DAMethodDirty;
        }

        public IThreadErrorReporter ThreadErrorReporter { get; private set; }

        /// <summary>
        /// Loads the analysis folder (see AnalysisLoader) and returns its data file item.
        /// </summary>
        public IDataItem LoadAnalysis(string path)
        {
            return new AnalysisLoader(this).Load(path);
        }

        /// <summary>
        /// Adds an item under the next id; an item without parent (parentID -1) is its own data
        /// source.
        /// </summary>
        internal DataItem AddItem(int parentID, int dataSourceID, ItemType itemType, ItemGroup itemGroup, object dataObj, DisplayPreferences displayPreferences)
        {
            int itemID = m_Items.Count + 1;
            DataItem item = new DataItem(itemID, parentID, parentID < 0 ? itemID : dataSourceID, itemType, itemGroup, dataObj, displayPreferences);
            m_Items.Add(item);
            return item;
        }

        /// <summary>
        /// The top-level elements of the method's method.xml; none when it is not there.
        /// </summary>
        private static List<XmlElement> MethodElements(string methodPath)
        {
            string file = Path.Combine(methodPath, "method.xml");
            if (!File.Exists(file))
                return new List<XmlElement>();
            XmlDocument document = new XmlDocument();
            document.Load(file);
            return document.DocumentElement.ChildNodes.OfType<XmlElement>().ToList();
        }
    }

    /// <summary>
    /// Writes the messages and errors of worker threads to the console's error stream.
    /// </summary>
    public class ConsoleErrorReporter : IThreadErrorReporter
    {
        public void ReportUserMessage(IUserMessage message)
        {
            Console.Error.WriteLine(message.Message);
        }

        public void ReportException(Exception exception)
        {
            Console.Error.WriteLine(exception);
        }
    }
}
