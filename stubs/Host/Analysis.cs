// Stand-in for the host application's analyses: an opened data file, its sample data and file
// information (not this project's code).
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Agilent.MassSpectrometry.DataAnalysis.Host
{
    /// <summary>
    /// An analysis and the access to its data file. Sample data is one table of InternalName,
    /// DisplayName, DisplayValue and Category; worklist data one table "Table1" of Prefix, Name,
    /// DataName, DataValue and Unit. As data access it lists the spectra of the data file.
    /// </summary>
    public class Analysis : IAnalysis, IDataAccess, ISample, IEnumerable<IMassSpectrum>
    {
        private DataTable m_SampleData;
        private DataTable m_WorklistData;
        private List<IMassSpectrum> m_Spectra = new List<IMassSpectrum>();

        public Analysis(string filePath, string name, IBDAFileInformation fileInformation, DataTable sampleData, DataTable worklistData)
        {
            FilePath = filePath;
            Name = name;
            FileInformation = fileInformation;
            m_SampleData = sampleData;
            m_WorklistData = worklistData;
        }

        public IDataAccess DataAccess
        {
            get { return this; }
        }

        public string FilePath { get; private set; }

        public string Name { get; private set; }

        public IBDAFileInformation FileInformation { get; private set; }

        /// <summary>
        /// The spectra of the data file, in the order they were loaded.
        /// </summary>
        public IList<IMassSpectrum> Spectra
        {
            get { return m_Spectra; }
        }

        public IEnumerator<IMassSpectrum> GetEnumerator()
        {
            return m_Spectra.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// The sample data rows of the category (All gives every row).
        /// </summary>
        public DataSet GetSampleData(SampleCategory category)
        {
            DataTable table = m_SampleData.Clone();
            foreach (DataRow row in m_SampleData.Rows.Cast<DataRow>()
                .Where(row => category == SampleCategory.All || (string)row["Category"] == category.ToString()))
            {
                table.ImportRow(row);
            }
            DataSet dataSet = new DataSet();
            dataSet.Tables.Add(table);
            return dataSet;
        }

        /// <summary>
        /// The worklist rows of the prefix as table "Table1", or null when there are none.
        /// </summary>
        public DataSet GetSampleData(string prefix)
        {
            DataTable table = m_WorklistData.Clone();
            table.TableName = "Table1";
            foreach (DataRow row in m_WorklistData.Rows.Cast<DataRow>().Where(row => (string)row["Prefix"] == prefix))
            {
                table.ImportRow(row);
            }
            if (table.Rows.Count == 0)
                return null;
            DataSet dataSet = new DataSet();
            dataSet.Tables.Add(table);
            return dataSet;
        }
    }

    /// <summary>
    /// What is known of a data file and of its MS scans.
    /// </summary>
    public class FileInformation : IBDAFileInformation, IBDAMSScanFileInformation
    {
        private bool m_FixedCycleLength;

        public FileInformation(SeparationTechnique separationTechnique, IRMStatus irmStatus, DeviceType deviceType, int[] scanMethodNumbers, bool fixedCycleLength)
        {
            SeparationTechnique = separationTechnique;
            IRMStatus = irmStatus;
            DeviceType = deviceType;
            ScanMethodNumbers = scanMethodNumbers;
            m_FixedCycleLength = fixedCycleLength;
        }

        public SeparationTechnique SeparationTechnique { get; private set; }

        public IRMStatus IRMStatus { get; private set; }

        public IBDAMSScanFileInformation MSScanFileInformation
        {
            get { return this; }
        }

        public int[] ScanMethodNumbers { get; private set; }

        public DeviceType DeviceType { get; private set; }

        public bool IsFixedCycleLengthDataPresent()
        {
            return m_FixedCycleLength;
        }
    }
}
