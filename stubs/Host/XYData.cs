// Stand-in for the host application's chromatograms and spectra (not this project's code): x/y
// points with their peak list, noise result, search and formula results.
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Agilent.MassSpectrometry.GUI.Plot;

namespace Agilent.MassSpectrometry.DataAnalysis.Host
{
    /// <summary>
    /// X/y points with their results. XMin and XMax are the acquired x range (the points' range
    /// unless given).
    /// </summary>
    public abstract class XYData : FXDataBase, IFXData, IFXDataLimits, IPlotPoints
    {
        private double[] m_X;
        private double[] m_Y;
        private ResultList m_Results = new ResultList();

        protected XYData(string title, double[] x, double[] y, double? xMin, double? xMax)
        {
            Title = title;
            m_X = x;
            m_Y = y;
            XMin = xMin ?? MeasuredXMin;
            XMax = xMax ?? MeasuredXMax;
        }

        public string Title { get; private set; }

        public double[] XValues
        {
            get { return m_X; }
        }

        public double[] YValues
        {
            get { return m_Y; }
        }

        public IResultList ResultList
        {
            get { return m_Results; }
        }

        public IFXDataLimits Limits
        {
            get { return this; }
        }

        public IPeakList PeakList
        {
            get { return m_Results.ResultOfType(typeof(IPeakList)) as IPeakList; }
        }

        public INoiseResult NoiseResult { get; set; }

        public double MeasuredXMin
        {
            get { return m_X.Length > 0 ? m_X.Min() : 0; }
        }

        public double MeasuredXMax
        {
            get { return m_X.Length > 0 ? m_X.Max() : 0; }
        }

        public double XMin { get; private set; }

        public double XMax { get; private set; }

        public double YMin
        {
            get { return m_Y.Length > 0 ? m_Y.Min() : 0; }
        }

        public double YMax
        {
            get { return m_Y.Length > 0 ? m_Y.Max() : 0; }
        }

        public void AddResult(IResult result)
        {
            m_Results.Add(result);
        }

        /// <summary>
        /// Writes the title and the points as Point elements with X and Y attributes.
        /// </summary>
        public void WriteXML(XmlTextWriter writer)
        {
            writer.WriteStartElement("Points");
            writer.WriteAttributeString("Title", Title);
            writer.WriteAttributeString("Count", m_X.Length.ToString(CultureInfo.InvariantCulture));
            for (int i = 0; i < m_X.Length; i++)
            {
                writer.WriteStartElement("Point");
                writer.WriteAttributeString("X", m_X[i].ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("Y", m_Y[i].ToString(CultureInfo.InvariantCulture));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the title, an X/Y header and one delimited line per point, after what the file
        /// holds when append is set.
        /// </summary>
        public void WriteFile(string path, string delimiter, bool append)
        {
            using (StreamWriter writer = new StreamWriter(path, append))
            {
                writer.WriteLine(Title);
                writer.WriteLine("X" + delimiter + "Y");
                for (int i = 0; i < m_X.Length; i++)
                {
                    writer.WriteLine(m_X[i].ToString(CultureInfo.InvariantCulture) + delimiter + m_Y[i].ToString(CultureInfo.InvariantCulture));
                }
                writer.WriteLine();
            }
        }
    }

    /// <summary>
    /// A chromatogram; its description and acquisition source are itself.
    /// </summary>
    public class Chromatogram : XYData, IChromatogram, IChromDescription, IAcqDataSource
    {
        public Chromatogram(string title, double[] x, double[] y, double? xMin, double? xMax,
            ChromType chromType, ChromSubType chromSubType, DeviceType deviceType, IMSDetails msDetails)
            : base(title, x, y, xMin, xMax)
        {
            ChromType = chromType;
            ChromSubType = chromSubType;
            DeviceType = deviceType;
            MSDetails = msDetails;
        }

        public IChromDescription Description
        {
            get { return this; }
        }

        public ChromType ChromType { get; private set; }

        public ChromSubType ChromSubType { get; private set; }

        public object DataSource
        {
            get { return this; }
        }

        public DeviceType DeviceType { get; private set; }

        public IMSDetails MSDetails { get; private set; }
    }

    /// <summary>
    /// A chromatogram extracted from mass spectra, with the extraction parameters it was made with.
    /// </summary>
    public class MSChromatogram : Chromatogram, IMSChromatogram, IXYProcessingHistory, IAlgorithmInfo
    {
        private List<IParameterSet> m_ParameterSets;

        public MSChromatogram(string title, double[] x, double[] y, double? xMin, double? xMax,
            ChromType chromType, ChromSubType chromSubType, DeviceType deviceType, IMSDetails msDetails, IEnumerable<IParameterSet> parameterSets)
            : base(title, x, y, xMin, xMax, chromType, chromSubType, deviceType, msDetails)
        {
            m_ParameterSets = new List<IParameterSet>(parameterSets);
        }

        public IXYProcessingHistory XYProcessingHistory
        {
            get { return this; }
        }

        public IAlgorithmInfo AlgorithmInfo
        {
            get { return this; }
        }

        public IEnumerable<IParameterSet> ParameterSets
        {
            get { return m_ParameterSets; }
        }
    }

    /// <summary>
    /// A mass (or other) spectrum; its description is itself.
    /// </summary>
    public class Spectrum : XYData, IMassSpectrum, ISpecDescription
    {
        public Spectrum(string title, double[] x, double[] y, double? xMin, double? xMax,
            SpecType specType, CpdMiningAlgorithm algorithm, IMSDetails msDetails, bool manufactured, IMSActualsInfo msActualsInfo)
            : base(title, x, y, xMin, xMax)
        {
            SpecType = specType;
            CpdMiningAlgorithm = algorithm;
            MSDetails = msDetails;
            Manufactured = manufactured;
            MSActualsInfo = msActualsInfo;
        }

        public ISpecDescription Description
        {
            get { return this; }
        }

        public SpecType SpecType { get; private set; }

        public CpdMiningAlgorithm CpdMiningAlgorithm { get; private set; }

        public IMSDetails MSDetails { get; private set; }

        public bool Manufactured { get; private set; }

        public IMSActualsInfo MSActualsInfo { get; private set; }
    }

    /// <summary>
    /// How the mass spectra of a chromatogram or spectrum were acquired.
    /// </summary>
    public class MSDetails : IMSDetails
    {
        public MSDetails(double fragmentorVoltage, double collisionEnergy, IonizationMode ionizationMode, int msStage)
        {
            FragmentorVoltage = fragmentorVoltage;
            CollisionEnergy = collisionEnergy;
            IonizationMode = ionizationMode;
            MSStage = msStage;
        }

        public double FragmentorVoltage { get; private set; }

        public double CollisionEnergy { get; private set; }

        public IonizationMode IonizationMode { get; private set; }

        public int MSStage { get; private set; }
    }

    /// <summary>
    /// The noise of a chromatogram, measured over its noise regions.
    /// </summary>
    public class NoiseResult : INoiseResult
    {
        public NoiseResult(NoiseType noiseType, SignalType signalType, double noiseMultiplier, double noiseValue, IEnumerable<IMinMaxRange> noiseRegions)
        {
            NoiseType = noiseType;
            SignalType = signalType;
            NoiseMultiplier = noiseMultiplier;
            NoiseValue = noiseValue;
            NoiseRegions = noiseRegions.ToList();
        }

        public NoiseType NoiseType { get; private set; }

        public SignalType SignalType { get; private set; }

        public double NoiseMultiplier { get; private set; }

        public double NoiseValue { get; private set; }

        public IEnumerable<IMinMaxRange> NoiseRegions { get; private set; }
    }

    /// <summary>
    /// The instrument actuals recorded with a spectrum: a table of name, key, value, units and
    /// category.
    /// </summary>
    public class MSActualsInfo : IMSActualsInfo
    {
        public MSActualsInfo(double acquisitionTime, DataTable actuals)
        {
            AcquisitionTime = acquisitionTime;
            MSActuals = new DataSet();
            MSActuals.Tables.Add(actuals);
        }

        public DataSet MSActuals { get; private set; }

        public double AcquisitionTime { get; private set; }
    }
}
