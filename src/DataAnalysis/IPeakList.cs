/*
 * Exposes a peak list whose peaks are reached by position or by ID. IndexFromID and IDFromIndex
 * convert between the two.
 */
using System.Collections.Generic;
using System.Data;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The peaks found in a chromatogram or a spectrum.
    /// </summary>
    public interface IPeakList
    {
        int Count { get; }
        /// <summary>
        /// Takes a position; PeakWithID looks a peak up by its ID instead.
        /// </summary>
        IPeak this[int index] { get; }
        IEnumerable<IPeak> Peaks { get; }
        bool IsReportable { get; }
        DataSet DataSet { get; }
        int IndexFromID(int id);
        int IDFromIndex(int index);
        IPeak PeakWithID(int id);
        int PeakWithMaxAttribute(ResultAttribute attribute, IRange range);
        List<int> MostSignificantPeaks(ResultAttribute attribute, SignificantPeaks order, int maxCount);
        IPeakList Clone();
        /// <summary>
        /// The names cross over. PeakListAttributeDefinitions is of type
        /// IResultAttributeDefinitions, while PeakAttributeDefinitions is of type
        /// IPeakListAttributeDefinitions.
        /// </summary>
        IResultAttributeDefinitions PeakListAttributeDefinitions { get; }
        IPeakListAttributeDefinitions PeakAttributeDefinitions { get; }
    }
}
