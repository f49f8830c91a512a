using System;
using System.Collections.Generic;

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
            m_ParameterSets = new List<IParameterSet>(parameterSets);
        }

        public string MethodName
        {
            get { throw new NotImplementedException(); }
        }

        public string MethodDirectoryPath
        {
            get { return m_MethodDirectoryPath; }
        }

        public bool IsFactoryInstalledMethod
        {
            get { return m_IsFactoryInstalledMethod; }
        }

        public IParameterSet this[string usageKey]
        {
            get { throw new NotImplementedException(); }
        }

        public bool ContainsUsageKey(string usageKey)
        {
            throw new NotImplementedException();
        }

        public IParameterSetEnumerator GetAvailableParameterSets()
        {
            throw new NotImplementedException();
        }

        public IParameterSetEnumerator GetLoadedParameterSets()
        {
            throw new NotImplementedException();
        }
    }
}
