// Stand-in for the host application's data file reader (not this project's code): loads an
// analysis folder NAME.d from the plain XML file Analysis.xml inside it (README describes it).
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace Agilent.MassSpectrometry.DataAnalysis.Host
{
    /// <summary>
    /// Adds an analysis, its chromatograms, spectra and compounds to the app state as data items.
    /// </summary>
    public class AnalysisLoader
    {
        private static readonly string[] ItemAttributes =
        {
            "Id", "Title", "Group", "Visible", "Anchored", "XZoom", "YZoom", "Latest", "Checked", "Exists", "Active",
            "Number", "SourceSpectrum", "MzZoom", "Structure", "Highlighted", "Special"
        };

        private AppState m_AppState;
        private Dictionary<string, DataItem> m_ItemsById = new Dictionary<string, DataItem>();
        private List<Action> m_References = new List<Action>();
        private int m_CompoundNumber;
        private Analysis m_Analysis;

        public AnalysisLoader(AppState appState)
        {
            m_AppState = appState;
        }

        public IDataItem Load(string path)
        {
            path = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar);
            XmlDocument document = new XmlDocument();
            document.Load(Path.Combine(path, "Analysis.xml"));
            XmlElement root = document.DocumentElement;

            DataTable sample = Table("Sample", "InternalName", "DisplayName", "DisplayValue", "Category");
            DataTable worklist = Table("Worklist", "Prefix", "Name", "DataName", "DataValue", "Unit");
            foreach (XmlElement element in Children(root, "Sample"))
                sample.Rows.Add(element.GetAttribute("InternalName"), element.GetAttribute("DisplayName"), element.GetAttribute("Value"), element.GetAttribute("Category"));
            foreach (XmlElement element in Children(root, "Worklist"))
                worklist.Rows.Add(element.GetAttribute("Prefix"), element.GetAttribute("Name"), element.GetAttribute("Name"), element.GetAttribute("Value"), element.GetAttribute("Unit"));

            FileInformation fileInformation = new FileInformation(
                Enum<SeparationTechnique>(root, "SeparationTechnique", SeparationTechnique.Chromatography),
                Enum<IRMStatus>(root, "IRMStatus", IRMStatus.Unknown),
                Enum<DeviceType>(root, "DeviceType", DeviceType.Unknown),
                root.GetAttribute("ScanMethodNumbers").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray(),
                Bool(root, "FixedCycleLength", false));
            Analysis analysis = new Analysis(path, Path.GetFileName(path), fileInformation, sample, worklist);
            m_Analysis = analysis;
            DataItem file = m_AppState.AddItem(-1, -1, ItemType.File, ItemGroup.DataFiles, analysis,
                new DisplayPreferences(analysis.Name, true, false, null, null));

            LoadChildren(root, file, null);
            foreach (Action reference in m_References)
                reference();
            return file;
        }

        /// <summary>
        /// Loads the chromatograms, spectra and compounds under an element as children of the item.
        /// </summary>
        private void LoadChildren(XmlElement parentElement, DataItem parent, ItemGroup? group)
        {
            foreach (XmlElement element in parentElement.ChildNodes.OfType<XmlElement>())
            {
                switch (element.Name)
                {
                    case "Chromatogram":
                        AddItem(element, parent, ItemType.Chromatogram, group ?? ItemGroup.UserChromatograms, LoadChromatogram(element));
                        break;
                    case "Spectrum":
                        IMassSpectrum spectrum = (IMassSpectrum)LoadSpectrum(element, parent.DataObj as ISpectrum);
                        m_Analysis.Spectra.Add(spectrum);
                        AddItem(element, parent, ItemType.Spectrum, group ?? ItemGroup.UserSpectra, spectrum);
                        break;
                    case "Compound":
                        LoadCompound(element, parent);
                        break;
                    case "SequenceResult":
                        AddItem(element, parent, ItemType.SequenceResult, ItemGroup.SequenceGroup, new SequenceCoverageResult(
                            ReadSequence(Children(element, "Sequence").First()), Number(element, "Coverage") ?? 0,
                            Bool(element, "SequenceMatch", true), Number(element, "Mass") ?? 0));
                        break;
                }
            }
        }

        private DataItem AddItem(XmlElement element, DataItem parent, ItemType itemType, ItemGroup group, object dataObj)
        {
            IFXData data = dataObj as IFXData;
            DisplayPreferences preferences = new DisplayPreferences(
                element.HasAttribute("Title") ? element.GetAttribute("Title") : data.Title,
                Bool(element, "Visible", true), Bool(element, "Anchored", false), Range(element, "XZoom"), Range(element, "YZoom"));
            DataItem item = m_AppState.AddItem(parent.ItemID, parent.DataSourceID, itemType, Enum(element, "Group", group), dataObj, preferences);
            item.SetAttribute(DataItemXMLAttrs.IsLatest, Bool(element, "Latest", true));
            item.SetAttribute(DataItemXMLAttrs.Result_IsChecked, Bool(element, "Checked", true));
            item.SetAttribute(DataItemXMLAttrs.Exists, Bool(element, "Exists", true));
            item.SetAttribute(DataItemXMLAttrs.IsActive, Bool(element, "Active", true));
            if (element.HasAttribute("Id"))
                m_ItemsById.Add(element.GetAttribute("Id"), item);
            if (element.HasAttribute("SourceChromatogram"))
            {
                m_References.Add(() => item.SetAttribute(DataItemXMLAttrs.SourceChromatogramID, m_ItemsById[element.GetAttribute("SourceChromatogram")].ItemID));
                item.SetAttribute(DataItemXMLAttrs.SourcePeakID, element.HasAttribute("SourcePeak") ? element.GetAttribute("SourcePeak") : "-1");
            }
            LoadChildren(element, item, itemType == ItemType.Compound ? ItemGroup.Compound : (ItemGroup?)null);
            return item;
        }

        private object LoadChromatogram(XmlElement element)
        {
            double[] x, y;
            Points(element, out x, out y);
            ChromType chromType = Enum(element, "ChromType", ChromType.TotalIon);
            ChromSubType subType = Enum(element, "SubType", ChromSubType.None);
            DeviceType device = Enum(element, "Device", DeviceType.Unknown);
            Chromatogram chromatogram;
            if (IsMS(chromType))
            {
                List<IParameterSet> extraction = new List<IParameterSet>();
                if (element.HasAttribute("IncludeMz"))
                {
                    PSetExtractChrom parameters = new PSetExtractChrom();
                    RangeCollection ranges = new RangeCollection();
                    ranges.Add(Range(element, "IncludeMz"));
                    parameters.IncludeMassRanges = ranges;
                    extraction.Add(parameters);
                }
                chromatogram = new MSChromatogram(element.GetAttribute("Title"), x, y, Number(element, "XMin"), Number(element, "XMax"),
                    chromType, subType, device, Details(element), extraction);
            }
            else
            {
                chromatogram = new Chromatogram(element.GetAttribute("Title"), x, y, Number(element, "XMin"), Number(element, "XMax"),
                    chromType, subType, device, Details(element));
            }
            XmlElement noise = Children(element, "Noise").FirstOrDefault();
            if (noise != null)
            {
                chromatogram.NoiseResult = new NoiseResult(Enum(noise, "Type", default(NoiseType)), Enum(noise, "Signal", default(SignalType)),
                    Number(noise, "Multiplier") ?? 0, Number(noise, "Value") ?? 0,
                    noise.GetAttribute("Regions").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(ParseRange));
            }
            AddResults(element, chromatogram.AddResult, null);
            return chromatogram;
        }

        private object LoadSpectrum(XmlElement element, ISpectrum parentSpectrum)
        {
            double[] x, y;
            Points(element, out x, out y);
            MSActualsInfo actualsInfo = null;
            if (Children(element, "Actual").Any())
            {
                DataTable actuals = Table("MSActuals", "Name", "Key", "Value", "Units", "Category");
                foreach (XmlElement actual in Children(element, "Actual"))
                    actuals.Rows.Add(actual.GetAttribute("Name"), actual.GetAttribute("Name").Replace(" ", ""), actual.GetAttribute("Value"), actual.GetAttribute("Units"), actual.GetAttribute("Category"));
                actualsInfo = new MSActualsInfo(Number(element, "AcqTime") ?? 0, actuals);
            }
            Spectrum spectrum = new Spectrum(element.GetAttribute("Title"), x, y, Number(element, "XMin"), Number(element, "XMax"),
                Enum(element, "SpecType", SpecType.MassSpectrum), Enum(element, "Algorithm", CpdMiningAlgorithm.Classic),
                Details(element), Bool(element, "Manufactured", false), actualsInfo);
            AddResults(element, spectrum.AddResult, spectrum);
            return spectrum;
        }

        private void LoadCompound(XmlElement element, DataItem parent)
        {
            ResultAttributeValues attributes = Attributes(element, new ResultAttributeValues());
            int number = element.HasAttribute("Number") ? int.Parse(element.GetAttribute("Number"), CultureInfo.InvariantCulture) : ++m_CompoundNumber;
            Compound compound = new Compound(number, attributes, Range(element, "MzZoom"));
            AddResults(element, compound.AddResult, null);
            DisplayPreferences preferences = new DisplayPreferences(
                element.HasAttribute("Title") ? element.GetAttribute("Title") : "Cpd " + number.ToString(CultureInfo.InvariantCulture),
                Bool(element, "Visible", true), false, Range(element, "XZoom"), null);
            DataItem item = m_AppState.AddItem(parent.ItemID, parent.DataSourceID, ItemType.Compound, Enum(element, "Group", ItemGroup.Compound), compound, preferences);
            item.SetAttribute(DataItemXMLAttrs.IsLatest, Bool(element, "Latest", true));
            item.SetAttribute(DataItemXMLAttrs.Result_IsChecked, Bool(element, "Checked", true));
            item.SetAttribute(DataItemXMLAttrs.SourceSpectraIdString, -1);
            if (element.HasAttribute("SourceSpectrum"))
                m_References.Add(() => item.SetAttribute(DataItemXMLAttrs.SourceSpectraIdString, m_ItemsById[element.GetAttribute("SourceSpectrum")].ItemID));
            if (element.HasAttribute("Id"))
                m_ItemsById.Add(element.GetAttribute("Id"), item);
            LoadChildren(element, item, ItemGroup.Compound);
        }

        /// <summary>
        /// The peak list (Peak elements) and the DbHits, Formulas, LibraryHits and CombinedID results
        /// of an element.
        /// </summary>
        private void AddResults(XmlElement element, Action<IResult> add, ISpectrum target)
        {
            List<XmlElement> peaks = Children(element, "Peak").ToList();
            if (peaks.Count > 0)
            {
                add(new PeakList(peaks.Select((peak, index) =>
                    Attributes(peak, new Peak(index, Bool(peak, "Highlighted", false), Bool(peak, "Special", false))))));
            }
            if (Children(element, "DbHits").Any())
            {
                CpdDbSearchResults results = new CpdDbSearchResults();
                foreach (XmlElement hits in Children(element, "DbHits"))
                {
                    CpdDbSearchHitList list = Attributes(hits, new CpdDbSearchHitList());
                    int id = 0;
                    foreach (XmlElement hit in Children(hits, "Hit"))
                        list.Add(Attributes(hit, new CpdDbSearchHit(++id, hit.GetAttribute("Structure"))));
                    results.Add(list);
                }
                add(results);
            }
            if (Children(element, "Formulas").Any())
            {
                FormulaCalculatorResults results = new FormulaCalculatorResults();
                foreach (XmlElement formulas in Children(element, "Formulas"))
                {
                    FormulaList list = Attributes(formulas, new FormulaList());
                    foreach (XmlElement formulaElement in Children(formulas, "Formula"))
                    {
                        Formula formula = Attributes(formulaElement, new Formula(Bool(formulaElement, "Highlighted", false)));
                        foreach (XmlElement ion in Children(formulaElement, "Ion"))
                            formula.Add(Attributes(ion, new FormulaMsDetail()));
                        foreach (XmlElement ion in Children(formulaElement, "MsMsIon"))
                            formula.MsMsDetails.Add(Attributes(ion, new FormulaMsMsDetail()));
                        list.Add(formula);
                    }
                    results.Add(list);
                }
                add(results);
            }
            XmlElement libraryHits = Children(element, "LibraryHits").FirstOrDefault();
            if (libraryHits != null)
            {
                SpectralLibrarySearchResult result = new SpectralLibrarySearchResult();
                int id = 0;
                foreach (XmlElement hit in Children(libraryHits, "Hit"))
                {
                    XmlElement library = Children(hit, "Spectrum").FirstOrDefault();
                    SpectralLibrarySearchHit libraryHit = Attributes(hit, new SpectralLibrarySearchHit(++id, hit.GetAttribute("Structure"),
                        library == null ? null : (ISpectrum)LoadSpectrum(library, null), target));
                    if (libraryHits.HasAttribute("Target"))
                        m_References.Add(() => libraryHit.TargetSpectrum = (ISpectrum)m_ItemsById[libraryHits.GetAttribute("Target")].DataObj);
                    result.Hits.Add(libraryHit);
                }
                add(result);
            }
            foreach (XmlElement combined in Children(element, "CombinedID"))
            {
                CombinedIDResults results = new CombinedIDResults();
                foreach (XmlElement hit in Children(combined, "Hit"))
                    results.Add(Attributes(hit, new MergedIDHit()));
                foreach (XmlElement fragment in Children(combined, "FragmentIon"))
                    results.Add(Properties(fragment, new FragmentIonPeak()));
                add(results);
            }
        }

        /// <summary>
        /// Sets the element's attributes other than the item attributes as result attributes.
        /// </summary>
        private static T Attributes<T>(XmlElement element, T values) where T : ResultAttributeValues
        {
            foreach (XmlAttribute attribute in element.Attributes)
            {
                if (!ItemAttributes.Contains(attribute.Name))
                    values.SetValue(attribute.Name, attribute.Value);
            }
            return values;
        }

        /// <summary>
        /// Sets the properties named by the element's attributes.
        /// </summary>
        private static T Properties<T>(XmlElement element, T target)
        {
            foreach (XmlAttribute attribute in element.Attributes)
            {
                PropertyInfo property = typeof(T).GetProperty(attribute.Name);
                property.SetValue(target, Convert.ChangeType(attribute.Value, property.PropertyType, CultureInfo.InvariantCulture), null);
            }
            return target;
        }

        /// <summary>
        /// A sequence definition: Name, CombinedName, File, Type (SequenceType), Formula, MonoMass,
        /// AverageMass, Reagents and the modification profile ids Profiles and DigestProfiles
        /// ("a,b"), MissedCleavages; its Chain elements hold the chains' residues.
        /// </summary>
        public static PSetSequenceDefinition ReadSequence(XmlElement element)
        {
            PSetSequenceDefinition definition = new PSetSequenceDefinition();
            definition.Name = element.GetAttribute("Name");
            definition.CombinedName = element.GetAttribute("CombinedName");
            definition.FileLocation = element.GetAttribute("File");
            definition.ProteinSequenceType = Enum(element, "Type", SequenceType.Protein);
            definition.ProteinFormula = element.GetAttribute("Formula");
            definition.MonoisotopicMass = Number(element, "MonoMass") ?? 0;
            definition.AverageMass = Number(element, "AverageMass") ?? 0;
            definition.MissedCleavage = (int)(Number(element, "MissedCleavages") ?? 0);
            definition.Reagents = List(element, "Reagents");
            definition.VariableModificationProfilesProtein = List(element, "Profiles");
            definition.VariableModificationProfilesProteinDigest = List(element, "DigestProfiles");
            definition.Chains = Children(element, "Chain").Select(chain => string.Concat(chain.InnerText.Where(c => !char.IsWhiteSpace(c)))).ToList();
            return definition;
        }

        private static List<string> List(XmlElement element, string name)
        {
            return element.GetAttribute(name).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(part => part.Trim()).ToList();
        }

        private static bool IsMS(ChromType chromType)
        {
            switch (chromType)
            {
                case ChromType.DAD_TIC:
                case ChromType.DAD_WVL:
                case ChromType.FLC:
                case ChromType.ELSD:
                case ChromType.ProfileUV:
                case ChromType.SignalProcessedUV:
                    return false;
            }
            return true;
        }

        private static MSDetails Details(XmlElement element)
        {
            return new MSDetails(Number(element, "FragmentorVoltage") ?? 0, Number(element, "CollisionEnergy") ?? 0,
                Enum(element, "IonizationMode", default(IonizationMode)), (int)(Number(element, "MSStage") ?? 1));
        }

        /// <summary>
        /// The Points element's text: x,y pairs separated by white space.
        /// </summary>
        private static void Points(XmlElement element, out double[] x, out double[] y)
        {
            XmlElement points = Children(element, "Points").FirstOrDefault();
            string[] pairs = points == null ? new string[0] : points.InnerText.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            x = pairs.Select(pair => double.Parse(pair.Split(',')[0], CultureInfo.InvariantCulture)).ToArray();
            y = pairs.Select(pair => double.Parse(pair.Split(',')[1], CultureInfo.InvariantCulture)).ToArray();
        }

        private static IEnumerable<XmlElement> Children(XmlElement element, string name)
        {
            return element.ChildNodes.OfType<XmlElement>().Where(child => child.Name == name);
        }

        private static DataTable Table(string name, params string[] columns)
        {
            DataTable table = new DataTable(name);
            foreach (string column in columns)
                table.Columns.Add(column, typeof(string));
            return table;
        }

        private static T Enum<T>(XmlElement element, string name, T fallback)
        {
            return element.HasAttribute(name) ? (T)System.Enum.Parse(typeof(T), element.GetAttribute(name)) : fallback;
        }

        private static bool Bool(XmlElement element, string name, bool fallback)
        {
            return element.HasAttribute(name) ? bool.Parse(element.GetAttribute(name)) : fallback;
        }

        private static double? Number(XmlElement element, string name)
        {
            return element.HasAttribute(name) ? double.Parse(element.GetAttribute(name), CultureInfo.InvariantCulture) : (double?)null;
        }

        private static MinMaxRange Range(XmlElement element, string name)
        {
            return element.HasAttribute(name) ? ParseRange(element.GetAttribute(name)) : null;
        }

        /// <summary>
        /// A range written "min-max".
        /// </summary>
        public static MinMaxRange ParseRange(string text)
        {
            int dash = text.IndexOf('-', 1);
            return new MinMaxRange(double.Parse(text.Substring(0, dash), CultureInfo.InvariantCulture),
                double.Parse(text.Substring(dash + 1), CultureInfo.InvariantCulture));
        }
    }
}
