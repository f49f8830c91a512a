/*
 * Holds a data analysis method as its folder path, a factory-installed flag and a private copy of
 * its parameter sets. Sets are found by usage key through a linear search that returns the first
 * match or null, and ContainsUsageKey is built on that lookup. Both enumeration methods hand out a
 * fresh enumerator over the same internal list, and that enumerator's own GetEnumerator starts a
 * new walk from the beginning.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A qualitative data analysis method: its parameter sets by usage key.
    /// </summary>
    public class QualDAMethod : IDAMethod
    {
        public static readonly string ParamKeyReportStyleselection = "ReportStyleSelection";
        public static readonly string ParamKeySequenceMatching_Source = "SequenceMatching_Source";
        public static readonly string ParamKeySequenceMatching_Sequences = "SequenceMatching_Sequences";
        public static readonly string ParamKeyMzDataChargeStateAssignment = "MzDataChargeStateAssignment";
        public static readonly string ParamKeyMzDataMSMSChargeStateAssignment = "MzDataMSMSChargeStateAssignment";
        public static readonly string ParamKeyMzDataPeakFilters = "MzDataPeakFilters";
        public static readonly string ParamKeyMzDataMSMSPeakFilters = "MzDataMSMSPeakFilters";
        public static readonly string ParamKeyMzDataExportOptions = "MzDataExportOptions";
        public static readonly string ParamKeyMzDataTofPeakFinder = "MzDataTofPeakFinder";

        private string m_MethodDirectoryPath;
        private bool m_IsFactoryInstalledMethod;
        private List<IParameterSet> m_ParameterSets;

        public QualDAMethod(string methodDirectoryPath, bool isFactoryInstalledMethod, IEnumerable<IParameterSet> parameterSets)
        {
            m_MethodDirectoryPath = methodDirectoryPath;
            m_IsFactoryInstalledMethod = isFactoryInstalledMethod;
            // Copying the given sets means later changes to the caller's collection do not reach
            // the method; a null argument throws.
            m_ParameterSets = new List<IParameterSet>(parameterSets);
        }

        /// <summary>
        /// The name of the method's folder, e.g. "Default.m".
        /// </summary>
        public string MethodName
        {
            // Trailing separators are trimmed first, because Path.GetFileName of a path ending in
            // a separator returns an empty string; for example, Methods\Default.m\ gives
            // Default.m. A null path throws here.
            get { return Path.GetFileName(m_MethodDirectoryPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)); }
        }

        public string MethodDirectoryPath
        {
            get { return m_MethodDirectoryPath; }
        }

        public bool IsFactoryInstalledMethod
        {
            get { return m_IsFactoryInstalledMethod; }
        }

        /// <summary>
        /// The parameter set stored under the usage key, or null.
        /// </summary>
        public IParameterSet this[string usageKey]
        {
            // With duplicate usage keys, only the first set in list order is found.
            get { return m_ParameterSets.Find(set => set.UsageKey == usageKey); }
        }

        public bool ContainsUsageKey(string usageKey)
        {
            return this[usageKey] != null;
        }

        /// <summary>
        /// The parameter sets of the method; all of them are loaded, so this is the same list as
        /// GetLoadedParameterSets gives.
        /// </summary>
        public IParameterSetEnumerator GetAvailableParameterSets()
        {
            return new ParameterSetEnumerator(m_ParameterSets);
        }

        public IParameterSetEnumerator GetLoadedParameterSets()
        {
            return new ParameterSetEnumerator(m_ParameterSets);
        }

        /// <summary>
        /// Walks a list of parameter sets; each foreach over it starts a new walk.
        /// </summary>
        private class ParameterSetEnumerator : IParameterSetEnumerator
        {
            private List<IParameterSet> m_Sets;
            /// <summary>
            /// Starts before the first element, as IEnumerator requires, so MoveNext must be called
            /// before ParameterSet is read. Reading it earlier, or after MoveNext returns false,
            /// throws ArgumentOutOfRangeException from the list indexer.
            /// </summary>
            private int m_Index = -1;

            public ParameterSetEnumerator(List<IParameterSet> sets)
            {
                m_Sets = sets;
            }

            public IParameterSet ParameterSet
            {
                get { return m_Sets[m_Index]; }
            }

            public object Current
            {
                get { return ParameterSet; }
            }

            public bool MoveNext()
            {
                // Increments even past the end, so each further call keeps returning false.
                return ++m_Index < m_Sets.Count;
            }

            public void Reset()
            {
                m_Index = -1;
            }

            public IEnumerator GetEnumerator()
            {
                // Returns a new enumerator over the same list rather than this one, so each
                // foreach starts at the first set whatever this enumerator's position.
                return new ParameterSetEnumerator(m_Sets);
            }
        }
    }
}
