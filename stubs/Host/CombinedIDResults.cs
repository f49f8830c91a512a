// Stand-in for the host application's combined identification results (not this project's
// code): the merged hits of a compound's identifications and the chromatogram peaks of its
// fragment ions. The class names are the ones the report XML is written with.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Agilent.MassSpectrometry.DataAnalysis.Host
{
    /// <summary>
    /// The combined identification results of a compound, in the order given; the best is the
    /// merged hit of the highest TotalScore.
    /// </summary>
    public class CombinedIDResults : ICombinedIDResultsPlus
    {
        private List<IIdentificationResults> m_Results = new List<IIdentificationResults>();

        public void Add(IIdentificationResults result)
        {
            m_Results.Add(result);
        }

        public int Count
        {
            get { return m_Results.Count; }
        }

        public void Sort(IComparer<IIdentificationResults> comparer)
        {
            m_Results.Sort(comparer);
        }

        public void Reverse()
        {
            m_Results.Reverse();
        }

        public IMergedIDHitPlus GetBest()
        {
            return m_Results.OfType<MergedIDHit>().OrderByDescending(hit => hit.Number(ResultAttribute.TotalScore, 0)).FirstOrDefault();
        }

        public IEnumerator<IIdentificationResults> GetEnumerator()
        {
            return m_Results.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// One hit merged from the compound's identifications, with its result attributes.
    /// </summary>
    public class MergedIDHit : ResultAttributeValues, IIdentificationResults, IMergedIDHitPlus
    {
        public IResultAttributeDefinitions ItemAttributeDefinitions
        {
            get { return this; }
        }
    }

    /// <summary>
    /// The chromatogram peak of one fragment ion of the compound; values not given are NaN.
    /// </summary>
    public class FragmentIonPeak : ResultAttributeValues, IIdentificationResults, IChromPeakInfoPerFragIon
    {
        public FragmentIonPeak()
        {
            MZ = Height = RetentionTime = RetentionTimeDiff = SignalToNoise = double.NaN;
            FragmentorVoltage = CollisionEnergy = CoeultionScore = double.NaN;
        }

        public int ID { get; set; }
        public double MZ { get; set; }
        public double Height { get; set; }
        public double RetentionTime { get; set; }
        public double RetentionTimeDiff { get; set; }
        public double SignalToNoise { get; set; }
        public double FragmentorVoltage { get; set; }
        public double CollisionEnergy { get; set; }
        public double CoeultionScore { get; set; }
        public string FragIonParentCpdName { get; set; }
        public string FragmentIonsNotes { get; set; }
        public int IonConfirmation { get; set; }
    }
}
