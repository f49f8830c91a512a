// Stand-in for the host application's database and library search results (not this project's
// code). The class names are the ones the report XML is written with.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Agilent.MassSpectrometry.DataAnalysis.Host
{
    /// <summary>
    /// The database search results of a spectrum or compound: one hit list per searched m/z.
    /// </summary>
    public class CpdDbSearchResults : List<ICpdDbSearchHitList>, ICpdDbSearchResults
    {
    }

    /// <summary>
    /// The hits found for one m/z; the best hit is the one with the highest score.
    /// </summary>
    public class CpdDbSearchHitList : ResultAttributeValues, ICpdDbSearchHitList
    {
        private List<CpdDbSearchHit> m_Hits = new List<CpdDbSearchHit>();

        public void Add(CpdDbSearchHit hit)
        {
            m_Hits.Add(hit);
        }

        public int Count
        {
            get { return m_Hits.Count; }
        }

        public double Mz
        {
            get { return Number(ResultAttribute.Mz, m_Hits.Count > 0 ? m_Hits[0].Number(ResultAttribute.Mz, 0) : 0); }
        }

        public ICpdDbSearchHit BestHit
        {
            get { return m_Hits.OrderByDescending(hit => hit.Number(ResultAttribute.TotalScore, hit.Number(ResultAttribute.MatchScore, 0))).FirstOrDefault(); }
        }

        public IResultAttributeDefinitions ListAttributeDefinitions
        {
            get { return this; }
        }

        public override IResultAttributeDefinitions NextLevel
        {
            get { return m_Hits.FirstOrDefault(); }
        }

        public IEnumerator<ICpdDbSearchHit> GetEnumerator()
        {
            return m_Hits.Cast<ICpdDbSearchHit>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// One database hit; Structure is the hit's structure text (a molfile), if any.
    /// </summary>
    public class CpdDbSearchHit : ResultAttributeValues, ICpdDbSearchHit
    {
        public CpdDbSearchHit(int id, string structure)
        {
            ID = id;
            Structure = structure;
        }

        public string Structure { get; private set; }

        public string CompoundName
        {
            get { return HasValue(ResultAttribute.CompoundName) ? ValueString(ResultAttribute.CompoundName) : string.Empty; }
        }

        public int ID { get; private set; }
    }

    /// <summary>
    /// The library search result of a spectrum or compound.
    /// </summary>
    public class SpectralLibrarySearchResult : ISpectralLibrarySearchResult
    {
        private List<ISpectralLibrarySearchHit> m_Hits = new List<ISpectralLibrarySearchHit>();

        public List<ISpectralLibrarySearchHit> Hits
        {
            get { return m_Hits; }
        }

        public ISpectralLibrarySearchHit GetBest()
        {
            return m_Hits.Cast<SpectralLibrarySearchHit>()
                .OrderByDescending(hit => hit.Number(ResultAttribute.MatchScore, hit.Number(ResultAttribute.TotalScore, 0))).FirstOrDefault();
        }
    }

    /// <summary>
    /// One library hit with the library's spectrum and the searched spectrum.
    /// </summary>
    public class SpectralLibrarySearchHit : ResultAttributeValues, ISpectralLibrarySearchHit
    {
        public SpectralLibrarySearchHit(int id, string structure, ISpectrum librarySpectrum, ISpectrum targetSpectrum)
        {
            ID = id;
            Structure = structure;
            LibrarySpectrum = librarySpectrum;
            TargetSpectrum = targetSpectrum;
        }

        public ISpectrum LibrarySpectrum { get; private set; }

        public ISpectrum TargetSpectrum { get; set; }

        public string Structure { get; private set; }

        public string CompoundName
        {
            get { return HasValue(ResultAttribute.CompoundName) ? ValueString(ResultAttribute.CompoundName) : string.Empty; }
        }

        public int ID { get; private set; }
    }
}
