/*
 * Pairs a snapshot of parameter sets with one result, exposing the sets only by index and count.
 */
using System.Collections.Generic;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The parameter sets a calculator ran with, oldest first, and its results.
    /// </summary>
    public class PsetStackAndResults<TPSet, TResults>
    {
        private List<TPSet> m_PSets;
        private TResults m_Result;

        public PsetStackAndResults(IEnumerable<TPSet> psets, TResults result)
        {
            // Copies the sequence into a new list, so later changes to the caller's collection do
            // not alter this stack; a null sequence throws.
            m_PSets = new List<TPSet>(psets);
            m_Result = result;
        }

        public int Count
        {
            get { return m_PSets.Count; }
        }

        public TPSet this[int index]
        {
            get { return m_PSets[index]; }
        }

        public TResults Result
        {
            get { return m_Result; }
        }
    }
}
