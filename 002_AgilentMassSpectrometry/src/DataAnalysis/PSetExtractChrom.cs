using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The parameters of chromatogram extraction. Every setter that changes a value raises
    /// ParameterChangedEvent once, naming the changed key and the keys whose meaning follows it
    /// (the scan type decides whether the m/z of interest or the scan segment is edited; the
    /// chromatogram type decides merging, cycle sum and charge state limits). Setting an equal
    /// value raises nothing. Sets are equal when all their values are equal.
    /// </summary>
    public class PSetExtractChrom : IParameterSet
    {
        public const string KeyChromatogramType = "ChromatogramType";
        public const string KeyMSLevelFilter = "MSLevelFilter";
        public const string KeyMSScanType = "MSScanType";
        public const string KeyIonPolarity = "IonPolarity";
        public const string KeyMzOfInterestFilter = "MzOfInterestFilter";
        public const string KeyScanSegmentNumber = "ScanSegmentNumber";
        public const string KeyIncludeMassRange = "IncludeMassRange";
        public const string KeySingleChromatogram = "SingleChromatogram";
        public const string KeyDoCycleSum = "DoCycleSum";
        public const string KeyChargeStateLimit = "ChargeStateLimit";
        private const string KeyExtractOnePerScanSegment = "ExtractOneChromatogramPerScanSegment";
        private const string KeySingleMzExpansionMode = "SingleMzExpansionMode";
        private const string KeySingleMzWidth = "SingleMzWidth";
        private const string KeySinglePpmWidth = "SinglePpmWidth";
        private const string KeyAsymmetricMzWidthLow = "AsymmetricMzWidthLow";
        private const string KeyAsymmetricMzWidthHigh = "AsymmetricMzWidthHigh";

        private const double MaxMz = 100000;
        private const double MaxScanSegment = 1000;
        private const double MaxChargeState = 100;

        private List<Parameter> m_Parameters = new List<Parameter>();
        private bool m_Applicable = true;
        private IBDAFileInformation m_FileInformation;
        private double[] m_MzOfInterestSuggestions = new double[0];
        private IRange[] m_Transitions = new IRange[0];
        private double[] m_SimIons = new double[0];

        /// <summary>
        /// Raised once for each change of values, naming the changed keys.
        /// </summary>
        public event ParameterChangedEventHandler ParameterChangedEvent;

        /// <summary>
        /// Creates the set with its default values.
        /// </summary>
        public PSetExtractChrom()
        {
            m_Parameters.Add(new EnumParameter<ChromType>(KeyChromatogramType, "Chromatogram type", ChromType.TotalIonChrom,
                new ChromType[] { ChromType.TotalIonChrom, ChromType.RelTotalIonChrom, ChromType.EIC, ChromType.BPC, ChromType.NLC,
                                  ChromType.SIMIonChrom, ChromType.MRMChrom, ChromType.SpectrumChrom, ChromType.AccuMZChrom }));
            m_Parameters.Add(new EnumParameter<MSLevel>(KeyMSLevelFilter, "MS level", MSLevel.All, (MSLevel[])Enum.GetValues(typeof(MSLevel))));
            m_Parameters.Add(new EnumParameter<MSScanType>(KeyMSScanType, "Scan type", MSScanType.All, (MSScanType[])Enum.GetValues(typeof(MSScanType))));
            m_Parameters.Add(new EnumParameter<IonPolarity>(KeyIonPolarity, "Polarity", IonPolarity.Both, (IonPolarity[])Enum.GetValues(typeof(IonPolarity))));
            m_Parameters.Add(new RangeCollectionParameter(KeyMzOfInterestFilter, "m/z of interest", MassRanges(), 0, MaxMz));
            m_Parameters.Add(new RangeParameter(KeyScanSegmentNumber, "Scan segment", Counts(new MinMaxRange()), 1, MaxScanSegment));
            m_Parameters.Add(new RangeCollectionParameter(KeyIncludeMassRange, "Include mass range", MassRanges(), 0, MaxMz));
            m_Parameters.Add(new Parameter(KeySingleChromatogram, "Merge multiple masses into one chromatogram", false));
            m_Parameters.Add(new Parameter(KeyDoCycleSum, "Do cycle sum", false));
            m_Parameters.Add(new RangeParameter(KeyChargeStateLimit, "Charge state limits", Counts(new MinMaxRange(1, 3)), -MaxChargeState, MaxChargeState));
            m_Parameters.Add(new Parameter(KeyExtractOnePerScanSegment, "Extract one chromatogram per scan segment", false));
            m_Parameters.Add(new EnumParameter<SingleMzExpansionMode>(KeySingleMzExpansionMode, "Single m/z expansion", SingleMzExpansionMode.Width, null));
            m_Parameters.Add(new Parameter(KeySingleMzWidth, "Single m/z half-width", 0.5));
            m_Parameters.Add(new Parameter(KeySinglePpmWidth, "Single m/z half-width (ppm)", 10.0));
            m_Parameters.Add(new Parameter(KeyAsymmetricMzWidthLow, "m/z width below", 0.3));
            m_Parameters.Add(new Parameter(KeyAsymmetricMzWidthHigh, "m/z width above", 0.7));
            this[KeyChargeStateLimit].Applicable = false;
        }

        public ChromType ChromatogramType
        {
            get { return (ChromType)Get(KeyChromatogramType); }
            set { Set(KeyChromatogramType, value); }
        }

        public MSLevel MSLevelFilter
        {
            get { return (MSLevel)Get(KeyMSLevelFilter); }
            set { Set(KeyMSLevelFilter, value); }
        }

        public MSScanType MSScanTypeFilter
        {
            get { return (MSScanType)Get(KeyMSScanType); }
            set { Set(KeyMSScanType, value); }
        }

        public IonPolarity IonPolarityFilter
        {
            get { return (IonPolarity)Get(KeyIonPolarity); }
            set { Set(KeyIonPolarity, value); }
        }

        public RangeCollection MzOfInterestFilter
        {
            get { return (RangeCollection)Get(KeyMzOfInterestFilter); }
            set { Set(KeyMzOfInterestFilter, value); }
        }

        /// <summary>
        /// The scan segments extracted from; empty for any (or all, see
        /// ExtractOneChromatogramPerScanSegment).
        /// </summary>
        public IRange ScanSegmentNumber
        {
            get { return (IRange)Get(KeyScanSegmentNumber); }
            set { Set(KeyScanSegmentNumber, value); }
        }

        public RangeCollection IncludeMassRanges
        {
            get { return (RangeCollection)Get(KeyIncludeMassRange); }
            set { Set(KeyIncludeMassRange, value); }
        }

        /// <summary>
        /// True when the masses are merged into one chromatogram.
        /// </summary>
        public bool SingleChromatogram
        {
            get { return (bool)Get(KeySingleChromatogram); }
            set { Set(KeySingleChromatogram, value); }
        }

        public bool DoCycleSum
        {
            get { return (bool)Get(KeyDoCycleSum); }
            set { Set(KeyDoCycleSum, value); }
        }

        /// <summary>
        /// The charge states a neutral loss chromatogram takes, applicable to NLC only.
        /// </summary>
        public IRange ChargeStateLimits
        {
            get { return (IRange)Get(KeyChargeStateLimit); }
            set { Set(KeyChargeStateLimit, value); }
        }

        public bool ExtractOneChromatogramPerScanSegment
        {
            get { return (bool)Get(KeyExtractOnePerScanSegment); }
            set { Set(KeyExtractOnePerScanSegment, value); }
        }

        public SingleMzExpansionMode SingleMzExpansionMode
        {
            get { return (SingleMzExpansionMode)Get(KeySingleMzExpansionMode); }
            set { Set(KeySingleMzExpansionMode, value); }
        }

        /// <summary>
        /// Half the width in m/z a single m/z is widened by.
        /// </summary>
        public double SingleMzWidth
        {
            get { return (double)Get(KeySingleMzWidth); }
            set { Set(KeySingleMzWidth, value); }
        }

        /// <summary>
        /// Half the width in ppm a single m/z is widened by.
        /// </summary>
        public double SinglePpmWidth
        {
            get { return (double)Get(KeySinglePpmWidth); }
            set { Set(KeySinglePpmWidth, value); }
        }

        public double AsymmetricMzWidthLow
        {
            get { return (double)Get(KeyAsymmetricMzWidthLow); }
            set { Set(KeyAsymmetricMzWidthLow, value); }
        }

        public double AsymmetricMzWidthHigh
        {
            get { return (double)Get(KeyAsymmetricMzWidthHigh); }
            set { Set(KeyAsymmetricMzWidthHigh, value); }
        }

        /// <summary>
        /// The data file the chromatograms are extracted from, or null when none is known.
        /// </summary>
        public IBDAFileInformation FileInformation
        {
            get { return m_FileInformation; }
            set { m_FileInformation = value; }
        }

        /// <summary>
        /// Hands in the m/z values, transitions (precursor as Start, product as End) and SIM ions
        /// found in the data, offered as choices.
        /// </summary>
        public void SetSuggestions(double[] mzOfInterest, IRange[] transitions, double[] simIons)
        {
            m_MzOfInterestSuggestions = (double[])mzOfInterest.Clone();
            m_Transitions = (IRange[])transitions.Clone();
            m_SimIons = (double[])simIons.Clone();
        }

        public double[] GetMzOfInterestSuggestions()
        {
            return (double[])m_MzOfInterestSuggestions.Clone();
        }

        public IRange[] GetTransitions()
        {
            return (IRange[])m_Transitions.Clone();
        }

        public double[] GetSimIons()
        {
            return (double[])m_SimIons.Clone();
        }

        /// <summary>
        /// True when every applicable parameter is within its limits.
        /// </summary>
        public bool Validate()
        {
            foreach (Parameter parameter in m_Parameters)
            {
                if (!parameter.IsValid)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// An equal set sharing no value with this one.
        /// </summary>
        public PSetExtractChrom Clone()
        {
            PSetExtractChrom clone = new PSetExtractChrom();
            clone.CopyFrom(this);
            clone.m_Applicable = m_Applicable;
            clone.m_FileInformation = m_FileInformation;
            clone.SetSuggestions(m_MzOfInterestSuggestions, m_Transitions, m_SimIons);
            return clone;
        }

        /// <summary>
        /// Takes copies of the values and applicability of the source's parameters, then raises
        /// ParameterChangedEvent once for the values that changed.
        /// </summary>
        internal void CopyFrom(PSetExtractChrom source)
        {
            List<string> changed = new List<string>();
            for (int i = 0; i < m_Parameters.Count; i++)
            {
                Parameter parameter = m_Parameters[i];
                object value = source.m_Parameters[i].RawValue;
                if (value is RangeCollection)
                    value = ((RangeCollection)value).Copy();
                else if (value is MinMaxRange)
                    value = ((MinMaxRange)value).Copy();
                bool valueChanged = !Equals(parameter.RawValue, value);
                parameter.RawValue = value;
                if (valueChanged)
                    AddChangedKeys(changed, parameter.UsageKey);
                parameter.Applicable = source.m_Parameters[i].Applicable;
            }
            RaiseChanged(changed);
        }

        #region IParameterSet

        public IParameter this[string usageKey]
        {
            get
            {
                foreach (Parameter parameter in m_Parameters)
                {
                    if (parameter.UsageKey == usageKey)
                        return parameter;
                }
                return null;
            }
        }

        public string UsageKey
        {
            get { return "ExtractChrom"; }
        }

        public string DisplayName
        {
            get { return "Extract Chromatograms"; }
        }

        public bool Applicable
        {
            get { return m_Applicable; }
            set { m_Applicable = value; }
        }

        public bool IsReportable
        {
            get { return true; }
        }

        public bool IsValid
        {
            get { return Validate(); }
        }

        /// <summary>
        /// The message of the first parameter that is not valid; empty when all are.
        /// </summary>
        public string ValidationMessage
        {
            get
            {
                foreach (Parameter parameter in m_Parameters)
                {
                    if (!parameter.IsValid)
                        return parameter.ValidationMessage;
                }
                return string.Empty;
            }
        }

        public string LimitString(bool extended)
        {
            return string.Empty;
        }

        public string ValueString
        {
            get { return DisplayName; }
        }

        public IEnumerator<IParameter> GetEnumerator()
        {
            foreach (Parameter parameter in m_Parameters)
                yield return parameter;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        public override bool Equals(object obj)
        {
            PSetExtractChrom other = obj as PSetExtractChrom;
            if (other == null)
                return false;
            for (int i = 0; i < m_Parameters.Count; i++)
            {
                if (!Equals(m_Parameters[i].RawValue, other.m_Parameters[i].RawValue))
                    return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            return ChromatogramType.GetHashCode() ^ (MSLevelFilter.GetHashCode() << 4) ^ (MSScanTypeFilter.GetHashCode() << 8);
        }

        private object Get(string key)
        {
            return ((Parameter)this[key]).RawValue;
        }

        private void Set(string key, object value)
        {
            Parameter parameter = (Parameter)this[key];
            bool changed = !Equals(parameter.RawValue, value);
            parameter.RawValue = value;
            if (changed)
            {
                List<string> keys = new List<string>();
                AddChangedKeys(keys, key);
                RaiseChanged(keys);
            }
        }

        /// <summary>
        /// Adds the key and the keys whose meaning follows it; a chromatogram type makes the
        /// charge state limits applicable to NLC only.
        /// </summary>
        private void AddChangedKeys(List<string> keys, string key)
        {
            string[] following = new string[0];
            if (key == KeyMSScanType)
            {
                following = new string[] { KeyMzOfInterestFilter };
            }
            else if (key == KeyChromatogramType)
            {
                this[KeyChargeStateLimit].Applicable = ChromatogramType == ChromType.NLC;
                following = new string[] { KeySingleChromatogram, KeyDoCycleSum, KeyChargeStateLimit };
            }
            foreach (string k in new string[] { key }.Concat(following))
            {
                if (!keys.Contains(k))
                    keys.Add(k);
            }
        }

        private void RaiseChanged(List<string> keys)
        {
            if (keys.Count > 0 && ParameterChangedEvent != null)
                ParameterChangedEvent(this, new ParameterChangedEventArgs(keys.ToArray()));
        }

        private static RangeCollection MassRanges()
        {
            RangeCollection ranges = new RangeCollection();
            ranges.InitializeUnitsAndPrecision(DataUnit.MassToCharge, DataValueType.Mass, DisplayPrecisionType.DecimalPlaces, 2);
            return ranges;
        }

        private static IRange Counts(IRange range)
        {
            range.DataValueType = DataValueType.CommonValues;
            range.PrecisionDigits = 0;
            return range;
        }
    }
}
