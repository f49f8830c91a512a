// Stand-in for the host application's peak lists and peaks (not this project's code).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Agilent.MassSpectrometry.DataAnalysis.Host
{
    /// <summary>
    /// The peaks of a chromatogram or spectrum, in list order; peak IDs are their 0-based places
    /// in the list as loaded. Sorting and hiding change the order and the shown peaks only.
    /// </summary>
    public class PeakList : ResultAttributeValues, IPeakList, IResult, IItemHighlighting, ISortByAttribute, IPeakHiding, IPeakListAttributeDefinitions
    {
        private List<Peak> m_Peaks;

        public PeakList(IEnumerable<Peak> peaks)
        {
            m_Peaks = new List<Peak>(peaks);
        }

        public int Count
        {
            get { return m_Peaks.Count; }
        }

        public IPeak this[int index]
        {
            get { return m_Peaks[index]; }
        }

        public IEnumerable<IPeak> Peaks
        {
            get { return m_Peaks.Cast<IPeak>(); }
        }

        public bool IsReportable
        {
            get { return true; }
        }

        /// <summary>
        /// One row per peak in list order: its 1-based PeakNumber and its attribute values.
        /// </summary>
        public DataSet DataSet
        {
            get
            {
                DataTable table = new DataTable("Peaks");
                table.Columns.Add("PeakNumber", typeof(int));
                List<ResultAttribute> attributes = PeakAttributeDefinitions.SupportedAttributes;
                foreach (ResultAttribute attribute in attributes)
                    table.Columns.Add(attribute.ToString(), typeof(string));
                for (int i = 0; i < m_Peaks.Count; i++)
                {
                    DataRow row = table.NewRow();
                    row["PeakNumber"] = i + 1;
                    foreach (ResultAttribute attribute in attributes.Where(m_Peaks[i].HasValue))
                        row[attribute.ToString()] = m_Peaks[i].ValueString(attribute);
                    table.Rows.Add(row);
                }
                DataSet dataSet = new DataSet();
                dataSet.Tables.Add(table);
                return dataSet;
            }
        }

        public int IndexFromID(int id)
        {
            return m_Peaks.FindIndex(peak => peak.ID == id);
        }

        public int IDFromIndex(int index)
        {
            return m_Peaks[index].ID;
        }

        public IPeak PeakWithID(int id)
        {
            return m_Peaks.FirstOrDefault(peak => peak.ID == id);
        }

        /// <summary>
        /// The index of the peak with the largest value of the attribute among the peaks centred
        /// in the range (all peaks when range is null), or -1.
        /// </summary>
        public int PeakWithMaxAttribute(ResultAttribute attribute, IRange range)
        {
            int best = -1;
            for (int i = 0; i < m_Peaks.Count; i++)
            {
                if (range != null && (m_Peaks[i].CenterX < range.Start || m_Peaks[i].CenterX > range.End))
                    continue;
                if (best < 0 || Significance(m_Peaks[i], attribute) > Significance(m_Peaks[best], attribute))
                    best = i;
            }
            return best;
        }

        /// <summary>
        /// The IDs of at most maxCount peaks, largest value of the attribute first; a peak
        /// without the attribute (such as SignificanceProperty) counts by its height.
        /// </summary>
        public List<int> MostSignificantPeaks(ResultAttribute attribute, SignificantPeaks order, int maxCount)
        {
            return m_Peaks.OrderByDescending(peak => Significance(peak, attribute))
                .Take(Math.Max(0, maxCount)).Select(peak => peak.ID).ToList();
        }

        public IPeakList Clone()
        {
            return new PeakList(m_Peaks);
        }

        public IResultAttributeDefinitions PeakListAttributeDefinitions
        {
            get { return this; }
        }

        public IPeakListAttributeDefinitions PeakAttributeDefinitions
        {
            get { return this; }
        }

        /// <summary>
        /// The attributes any peak of the list has a value for.
        /// </summary>
        List<ResultAttribute> IPeakListAttributeDefinitions.SupportedAttributes
        {
            get { return m_Peaks.SelectMany(peak => peak.SupportedAttributes).Distinct().ToList(); }
        }

        public List<int> GetHighLightedItems()
        {
            return m_Peaks.Where(peak => peak.Highlighted).Select(peak => peak.ID).ToList();
        }

        public void Sort(ResultAttribute attribute)
        {
            m_Peaks = m_Peaks.OrderBy(peak => Significance(peak, attribute)).ToList();
        }

        public void Reverse()
        {
            m_Peaks.Reverse();
        }

        public void HideByIdx(int startIndex, int endIndex)
        {
            m_Peaks.RemoveRange(startIndex, endIndex - startIndex + 1);
        }

        private static double Significance(Peak peak, ResultAttribute attribute)
        {
            return peak.HasValue(attribute) ? peak.Number(attribute, 0) : peak.Height;
        }
    }

    /// <summary>
    /// A chromatogram or spectrum peak: its centre is X (or the m/z), its height Height (or
    /// Abundance), its start and end StartTime and EndTime.
    /// </summary>
    public class Peak : ResultAttributeValues, IChromPeak
    {
        public Peak(int id, bool highlighted, bool special)
        {
            ID = id;
            Highlighted = highlighted;
            IsSpecial = special;
        }

        public bool Highlighted { get; private set; }

        public IResultAttributeDefinitions ResultAttributeDefinitions
        {
            get { return this; }
        }

        public double CenterX
        {
            get { return Number(ResultAttribute.X, Number(ResultAttribute.MZ, Number(ResultAttribute.Mz, 0))); }
        }

        public double Height
        {
            get { return Number(ResultAttribute.Height, Number(ResultAttribute.Abundance, 0)); }
        }

        public bool IsSpecial { get; private set; }

        public int ID { get; private set; }

        public double StartX
        {
            get { return Number(ResultAttribute.StartTime, CenterX); }
        }

        public double EndX
        {
            get { return Number(ResultAttribute.EndTime, CenterX); }
        }
    }
}
