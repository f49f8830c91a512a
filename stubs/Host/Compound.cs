// Stand-in for the host application's compounds (not this project's code).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Agilent.MassSpectrometry.DataAnalysis.Host
{
    /// <summary>
    /// A compound found in an analysis: its result attributes (Mass, Height, StartTime, EndTime,
    /// SignificantIonMz, Algorithm, ...) and its results. It is identified when a database or
    /// library search found a hit for it.
    /// </summary>
    public class Compound : DataAnalysis.Compound, ICompound
    {
        private ResultAttributeValues m_Attributes;
        private ResultList m_Results = new ResultList();
        private IMinMaxRange m_MzZoomRange;

        public Compound(int compoundNumber, ResultAttributeValues attributes, IMinMaxRange mzZoomRange)
        {
            CompoundNumber = compoundNumber;
            m_Attributes = attributes;
            m_MzZoomRange = mzZoomRange;
        }

        public void AddResult(IResult result)
        {
            m_Results.Add(result);
        }

        public override IResultList ResultList
        {
            get { return m_Results; }
        }

        public int CompoundNumber { get; private set; }

        public CpdMiningAlgorithm CpdMiningAlgorithm
        {
            get
            {
                return HasValue(ResultAttribute.Algorithm)
                    ? (CpdMiningAlgorithm)Enum.Parse(typeof(CpdMiningAlgorithm), ValueString(ResultAttribute.Algorithm))
                    : CpdMiningAlgorithm.Classic;
            }
        }

        public double StartTime
        {
            get { return m_Attributes.Number(ResultAttribute.StartTime, 0); }
        }

        public double EndTime
        {
            get { return m_Attributes.Number(ResultAttribute.EndTime, 0); }
        }

        public double Mass
        {
            get { return m_Attributes.Number(ResultAttribute.Mass, 0); }
        }

        public double Height
        {
            get { return m_Attributes.Number(ResultAttribute.Height, 0); }
        }

        public bool IsIdentified
        {
            get
            {
                return m_Results.OfType<ICpdDbSearchResults>().Any(result => result.Any(list => list.Count > 0))
                    || m_Results.OfType<ISpectralLibrarySearchResult>().Any(result => result.Hits.Count > 0);
            }
        }

        public double SignificantIonMz
        {
            get { return m_Attributes.Number(ResultAttribute.SignificantIonMz, 0); }
        }

        /// <summary>
        /// The details the compound-finding algorithm keeps: its m/z zoom range, or null when the
        /// compound has none.
        /// </summary>
        public object GetCpdDetails(Type algorithmType)
        {
            return m_MzZoomRange == null ? null : new MFECpdDetails(m_MzZoomRange);
        }

        public bool HasValue(ResultAttribute attribute)
        {
            return m_Attributes.HasValue(attribute);
        }

        public object Value(ResultAttribute attribute)
        {
            return m_Attributes.Value(attribute);
        }

        public string ValueString(ResultAttribute attribute)
        {
            return m_Attributes.ValueString(attribute);
        }

        public List<ResultAttribute> SupportedAttributes
        {
            get { return m_Attributes.SupportedAttributes; }
        }

        public Type Type(ResultAttribute attribute)
        {
            return m_Attributes.Type(attribute);
        }

        public bool IsSupported(ResultAttribute attribute)
        {
            return m_Attributes.IsSupported(attribute);
        }

        public IResultAttributeDefinitions NextLevel
        {
            get { return null; }
        }

        public string AbbreviatedName(ResultAttribute attribute)
        {
            return m_Attributes.AbbreviatedName(attribute);
        }
    }
}
