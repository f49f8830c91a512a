using System;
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
    public class PSetExtractChrom : ParameterSet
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
            : base("ExtractChrom", "Extract Chromatograms")
        {
            Add(new EnumParameter<ChromType>(KeyChromatogramType, "Chromatogram type", ChromType.TotalIonChrom,
                new ChromType[] { ChromType.TotalIonChrom, ChromType.RelTotalIonChrom, ChromType.EIC, ChromType.BPC, ChromType.NLC,
                                  ChromType.SIMIonChrom, ChromType.MRMChrom, ChromType.SpectrumChrom, ChromType.AccuMZChrom }));
            Add(new EnumParameter<MSLevel>(KeyMSLevelFilter, "MS level", MSLevel.All, (MSLevel[])Enum.GetValues(typeof(MSLevel))));
            Add(new EnumParameter<MSScanType>(KeyMSScanType, "Scan type", MSScanType.All, (MSScanType[])Enum.GetValues(typeof(MSScanType))));
            Add(new EnumParameter<IonPolarity>(KeyIonPolarity, "Polarity", IonPolarity.Both, (IonPolarity[])Enum.GetValues(typeof(IonPolarity))));
            Add(new RangeCollectionParameter(KeyMzOfInterestFilter, "m/z of interest", MassRanges(), 0, MaxMz));
            Add(new RangeParameter(KeyScanSegmentNumber, "Scan segment", Counts(new MinMaxRange()), 1, MaxScanSegment));
            Add(new RangeCollectionParameter(KeyIncludeMassRange, "Include mass range", MassRanges(), 0, MaxMz));
            Add(new Parameter(KeySingleChromatogram, "Merge multiple masses into one chromatogram", false));
            Add(new Parameter(KeyDoCycleSum, "Do cycle sum", false));
            Add(new RangeParameter(KeyChargeStateLimit, "Charge state limits", Counts(new MinMaxRange(1, 3)), -MaxChargeState, MaxChargeState));
            Add(new Parameter(KeyExtractOnePerScanSegment, "Extract one chromatogram per scan segment", false));
            Add(new EnumParameter<SingleMzExpansionMode>(KeySingleMzExpansionMode, "Single m/z expansion", SingleMzExpansionMode.Width, null));
            Add(new Parameter(KeySingleMzWidth, "Single m/z half-width", 0.5));
            Add(new Parameter(KeySinglePpmWidth, "Single m/z half-width (ppm)", 10.0));
            Add(new Parameter(KeyAsymmetricMzWidthLow, "m/z width below", 0.3));
            Add(new Parameter(KeyAsymmetricMzWidthHigh, "m/z width above", 0.7));
            this[KeyChargeStateLimit].Applicable = false;
        }

        public ChromType ChromatogramType
        {
            get { return (ChromType)GetValue(KeyChromatogramType); }
            set { Set(KeyChromatogramType, value); }
        }

        public MSLevel MSLevelFilter
        {
            get { return (MSLevel)GetValue(KeyMSLevelFilter); }
            set { Set(KeyMSLevelFilter, value); }
        }

        public MSScanType MSScanTypeFilter
        {
            get { return (MSScanType)GetValue(KeyMSScanType); }
            set { Set(KeyMSScanType, value); }
        }

        public IonPolarity IonPolarityFilter
        {
            get { return (IonPolarity)GetValue(KeyIonPolarity); }
            set { Set(KeyIonPolarity, value); }
        }

        public RangeCollection MzOfInterestFilter
        {
            get { return (RangeCollection)GetValue(KeyMzOfInterestFilter); }
            set { Set(KeyMzOfInterestFilter, value); }
        }

        /// <summary>
        /// The scan segments extracted from; empty for any (or all, see
        /// ExtractOneChromatogramPerScanSegment).
        /// </summary>
        public IRange ScanSegmentNumber
        {
            get { return (IRange)GetValue(KeyScanSegmentNumber); }
            set { Set(KeyScanSegmentNumber, value); }
        }

        public RangeCollection IncludeMassRanges
        {
            get { return (RangeCollection)GetValue(KeyIncludeMassRange); }
            set { Set(KeyIncludeMassRange, value); }
        }

        /// <summary>
        /// True when the masses are merged into one chromatogram.
        /// </summary>
        public bool SingleChromatogram
        {
            get { return (bool)GetValue(KeySingleChromatogram); }
            set { Set(KeySingleChromatogram, value); }
        }

        public bool DoCycleSum
        {
            get { return (bool)GetValue(KeyDoCycleSum); }
            set { Set(KeyDoCycleSum, value); }
        }

        /// <summary>
        /// The charge states a neutral loss chromatogram takes, applicable to NLC only.
        /// </summary>
        public IRange ChargeStateLimits
        {
            get { return (IRange)GetValue(KeyChargeStateLimit); }
            set { Set(KeyChargeStateLimit, value); }
        }

        public bool ExtractOneChromatogramPerScanSegment
        {
            get { return (bool)GetValue(KeyExtractOnePerScanSegment); }
            set { Set(KeyExtractOnePerScanSegment, value); }
        }

        public SingleMzExpansionMode SingleMzExpansionMode
        {
            get { return (SingleMzExpansionMode)GetValue(KeySingleMzExpansionMode); }
            set { Set(KeySingleMzExpansionMode, value); }
        }

        /// <summary>
        /// Half the width in m/z a single m/z is widened by.
        /// </summary>
        public double SingleMzWidth
        {
            get { return (double)GetValue(KeySingleMzWidth); }
            set { Set(KeySingleMzWidth, value); }
        }

        /// <summary>
        /// Half the width in ppm a single m/z is widened by.
        /// </summary>
        public double SinglePpmWidth
        {
            get { return (double)GetValue(KeySinglePpmWidth); }
            set { Set(KeySinglePpmWidth, value); }
        }

        public double AsymmetricMzWidthLow
        {
            get { return (double)GetValue(KeyAsymmetricMzWidthLow); }
            set { Set(KeyAsymmetricMzWidthLow, value); }
        }

        public double AsymmetricMzWidthHigh
        {
            get { return (double)GetValue(KeyAsymmetricMzWidthHigh); }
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
            return IsValueValid();
        }

        /// <summary>
        /// An equal set sharing no value with this one.
        /// </summary>
        public PSetExtractChrom Clone()
        {
            PSetExtractChrom clone = new PSetExtractChrom();
            clone.CopyFrom(this);
            clone.Applicable = Applicable;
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
            for (int i = 0; i < Parameters.Count; i++)
            {
                Parameter parameter = (Parameter)Parameters[i];
                object value = ((Parameter)source.Parameters[i]).RawValue;
                if (value is RangeCollection)
                    value = ((RangeCollection)value).Copy();
                else if (value is MinMaxRange)
                    value = ((MinMaxRange)value).Copy();
                bool valueChanged = !Equals(parameter.RawValue, value);
                parameter.RawValue = value;
                if (valueChanged)
                    AddChangedKeys(changed, parameter.UsageKey);
                parameter.Applicable = source.Parameters[i].Applicable;
            }
            RaiseChanged(changed);
        }

        public override string ValueString
        {
            get { return DisplayName; }
        }

        public override bool Equals(object obj)
        {
            PSetExtractChrom other = obj as PSetExtractChrom;
            if (other == null)
                return false;
            for (int i = 0; i < Parameters.Count; i++)
            {
                if (!Equals(((Parameter)Parameters[i]).RawValue, ((Parameter)other.Parameters[i]).RawValue))
                    return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            return ChromatogramType.GetHashCode() ^ (MSLevelFilter.GetHashCode() << 4) ^ (MSScanTypeFilter.GetHashCode() << 8);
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
