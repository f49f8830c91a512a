/*
 * Collects spectra between a begin call and an end call, then writes them into one mzData XML file
 * along with a description of the sample and the instrument. BeginExportingSpectrumData stores the
 * data access and the parameters and opens an empty list. ExportSpectrum appends a numbered
 * spectrum to that list. EndExportingSpectrumData writes the file and clears the list, so the
 * calls must come in that order. ExportToMzData runs the whole sequence over every spectrum the
 * data access itself enumerates. The sample name, operator and instrument come from the
 * sample-information table, with the file name and the device type as fallbacks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Writes mass spectra to an mzData (version 1.05) file: a description of the sample and the
    /// instrument, then each spectrum with its MS level, m/z range and retention time, and its
    /// m/z and intensity arrays as base64 of 64-bit floats. The points of a spectrum are read
    /// through IPlotPoints; the spectra of a whole analysis are those its IDataAccess lists as
    /// IEnumerable&lt;IMassSpectrum&gt;.
    /// </summary>
    public class MzDataExport : IMzDataExport
    {
        private const string MzDataVersion = "1.05";

        /// <summary>
        /// These three fields carry one export from BeginExportingSpectrumData to
        /// EndExportingSpectrumData; a null m_Spectra means no export is open, which ExportSpectrum
        /// and EndExportingSpectrumData check first.
        /// </summary>
        private IDataAccess m_DataAccess;
        private IMzDataExportParameter m_Parameters;
        private List<KeyValuePair<int, IMassSpectrum>> m_Spectra;

        /// <summary>
        /// Writes every spectrum of the analysis, numbered from 1.
        /// </summary>
        public void ExportToMzData(IDataAccess dataAccess, IMzDataExportParameter parameters)
        {
            // The data access object must itself implement IEnumerable<IMassSpectrum>; no separate
            // source of spectra is asked for.
            IEnumerable<IMassSpectrum> spectra = dataAccess as IEnumerable<IMassSpectrum>;
            if (spectra == null)
            {
                throw new ArgumentException("The data access does not list the spectra of the analysis.", "dataAccess");
            }

            // A count of 0 only sizes the list, which then grows as spectra are added; nothing is
            // written until EndExportingSpectrumData.
            BeginExportingSpectrumData(dataAccess, parameters, 0);
            // Ids start at 1 and follow enumeration order, so three spectra get ids 1, 2 and 3.
            int spectrumNumber = 1;
            foreach (IMassSpectrum spectrum in spectra)
            {
                ExportSpectrum(spectrum, spectrumNumber++);
            }
            EndExportingSpectrumData();
        }

        /// <summary>
        /// Starts an export to parameters.FileName; the spectra given next are written by
        /// EndExportingSpectrumData.
        /// </summary>
        public void BeginExportingSpectrumData(IDataAccess dataAccess, IMzDataExportParameter parameters, int spectrumCount)
        {
            // Checked before any field is set, so a failed call leaves the state of an earlier
            // export unchanged.
            if (string.IsNullOrEmpty(parameters.FileName))
            {
                throw new ArgumentException("No mzData file name.", "parameters");
            }
            m_DataAccess = dataAccess;
            m_Parameters = parameters;
            // A negative count would make the List constructor throw, so it is clamped to 0; the
            // count is only a capacity hint and never limits how many spectra are added.
            m_Spectra = new List<KeyValuePair<int, IMassSpectrum>>(Math.Max(0, spectrumCount));
        }

        public void ExportSpectrum(IMassSpectrum spectrum, int spectrumNumber)
        {
            if (m_Spectra == null)
            {
                throw new InvalidOperationException("BeginExportingSpectrumData was not called.");
            }
            // Spectra are kept by reference in call order with the number given; numbers are not
            // checked for order or duplicates and become the id attributes as they are.
            m_Spectra.Add(new KeyValuePair<int, IMassSpectrum>(spectrumNumber, spectrum));
        }

        /// <summary>
        /// Writes the file with the spectra given since BeginExportingSpectrumData.
        /// </summary>
        public void EndExportingSpectrumData()
        {
            if (m_Spectra == null)
            {
                throw new InvalidOperationException("BeginExportingSpectrumData was not called.");
            }

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            // UTF-8 without a byte order mark.
            settings.Encoding = new UTF8Encoding(false);
            using (XmlWriter writer = XmlWriter.Create(m_Parameters.FileName, settings))
            {
                Dictionary<string, string> sample = SampleValues();
                // A missing sample-name entry falls back to the file's base name, but an entry
                // that is present and empty is used as it is, because Value returns null only for
                // a missing key.
                string sampleName = Value(sample, "SampleName") ?? FileBaseName(m_Parameters.FileName);
                writer.WriteStartDocument();
                writer.WriteStartElement("mzData");
                writer.WriteAttributeString("version", MzDataVersion);
                writer.WriteAttributeString("accessionNumber", sampleName);
                writer.WriteStartElement("cvLookup");
                writer.WriteAttributeString("cvLabel", "psi");
                writer.WriteAttributeString("fullName", "The PSI Ontology");
                writer.WriteAttributeString("version", "1.00");
                writer.WriteAttributeString("address", "http://psidev.sourceforge.net/ontology/");
                writer.WriteEndElement();

                WriteDescription(writer, sampleName, sample);

                writer.WriteStartElement("spectrumList");
                // The count is the number of spectra collected, so it matches the spectrum
                // elements written after it.
                writer.WriteAttributeString("count", m_Spectra.Count.ToString(CultureInfo.InvariantCulture));
                foreach (KeyValuePair<int, IMassSpectrum> spectrum in m_Spectra)
                {
                    WriteSpectrum(writer, spectrum.Key, spectrum.Value);
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
            // Clearing the list closes the export, so ExportSpectrum or another
            // EndExportingSpectrumData throws until BeginExportingSpectrumData is called again; if
            // writing throws, this line is not reached and the list stays.
            m_Spectra = null;
        }

        private void WriteDescription(XmlWriter writer, string sampleName, Dictionary<string, string> sample)
        {
            writer.WriteStartElement("description");
            writer.WriteStartElement("admin");
            writer.WriteElementString("sampleName", sampleName);
            writer.WriteStartElement("contact");
            writer.WriteElementString("name", Value(sample, "OperatorName") ?? string.Empty);
            writer.WriteElementString("institution", string.Empty);
            writer.WriteEndElement();
            writer.WriteEndElement();

            // The sample-information entry wins; the device type of the MS scan file information
            // is used only when that entry is missing, and an empty element is written when
            // neither is known.
            string instrument = Value(sample, "InstrumentName");
            IBDAFileInformation fileInformation = m_DataAccess == null ? null : m_DataAccess.FileInformation;
            if (instrument == null && fileInformation != null && fileInformation.MSScanFileInformation != null)
            {
                instrument = fileInformation.MSScanFileInformation.DeviceType.ToString();
            }
            writer.WriteStartElement("instrument");
            writer.WriteElementString("instrumentName", instrument ?? string.Empty);
            writer.WriteElementString("source", string.Empty);
            writer.WriteStartElement("analyzerList");
            writer.WriteAttributeString("count", "1");
            writer.WriteElementString("analyzer", string.Empty);
            writer.WriteEndElement();
            writer.WriteElementString("detector", string.Empty);
            writer.WriteEndElement();

            writer.WriteStartElement("dataProcessing");
            writer.WriteStartElement("software");
            writer.WriteElementString("name", typeof(MzDataExport).Assembly.GetName().Name);
            writer.WriteElementString("version", typeof(MzDataExport).Assembly.GetName().Version.ToString());
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        private static void WriteSpectrum(XmlWriter writer, int spectrumNumber, IMassSpectrum spectrum)
        {
            double[] mz, intensity;
            int count = MsExImAdapter.ReadPoints(spectrum, out mz, out intensity);
            // Without a description or MS details, the spectrum is written as MS level 1 with no
            // collision energy.
            IMSDetails details = spectrum.Description == null ? null : spectrum.Description.MSDetails;

            writer.WriteStartElement("spectrum");
            writer.WriteAttributeString("id", spectrumNumber.ToString(CultureInfo.InvariantCulture));
            writer.WriteStartElement("spectrumDesc");
            writer.WriteStartElement("spectrumSettings");
            writer.WriteStartElement("spectrumInstrument");
            writer.WriteAttributeString("msLevel", (details == null ? 1 : details.MSStage).ToString(CultureInfo.InvariantCulture));
            // A spectrum with no points gets no m/z range attributes. Otherwise the range runs
            // from the smallest to the largest m/z over all points, so the points need not be
            // sorted: m/z values 300.1, 150.2 and 410.5 give 150.2 to 410.5.
            if (count > 0)
            {
                double min = double.MaxValue, max = double.MinValue;
                for (int i = 0; i < count; i++)
                {
                    min = Math.Min(min, mz[i]);
                    max = Math.Max(max, mz[i]);
                }
                // The round-trip format with the invariant culture writes a value that parses back
                // to the same double, with a period as the decimal separator whatever the
                // machine's culture.
                writer.WriteAttributeString("mzRangeStart", min.ToString("R", CultureInfo.InvariantCulture));
                writer.WriteAttributeString("mzRangeStop", max.ToString("R", CultureInfo.InvariantCulture));
            }
            if (spectrum.MSActualsInfo != null)
            {
                WriteCvParam(writer, "PSI:1000039", "TimeInMinutes", spectrum.MSActualsInfo.AcquisitionTime);
            }
            // Collision energy is written only for MS stage 2 and above.
            if (details != null && details.MSStage > 1)
            {
                WriteCvParam(writer, "PSI:1000045", "CollisionEnergy", details.CollisionEnergy);
            }
            if (!string.IsNullOrEmpty(spectrum.Title))
            {
                writer.WriteStartElement("userParam");
                writer.WriteAttributeString("name", "Title");
                writer.WriteAttributeString("value", spectrum.Title);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();

            // Both arrays are written with the same point count, so each of them must hold at
            // least count values.
            WriteBinary(writer, "mzArrayBinary", mz, count);
            WriteBinary(writer, "intenArrayBinary", intensity, count);
            writer.WriteEndElement();
        }

        private static void WriteCvParam(XmlWriter writer, string accession, string name, double value)
        {
            writer.WriteStartElement("cvParam");
            writer.WriteAttributeString("cvLabel", "psi");
            writer.WriteAttributeString("accession", accession);
            writer.WriteAttributeString("name", name);
            writer.WriteAttributeString("value", value.ToString("R", CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the first count values as base64 of 64-bit floats in this machine's byte order.
        /// </summary>
        private static void WriteBinary(XmlWriter writer, string elementName, double[] values, int count)
        {
            // Each value takes eight bytes, so a count of 3 gives 24 bytes and 32 base64
            // characters, and a count of 0 writes an empty data element; count must not exceed
            // values.Length, or BlockCopy throws.
            byte[] bytes = new byte[count * sizeof(double)];
            Buffer.BlockCopy(values, 0, bytes, 0, bytes.Length);
            writer.WriteStartElement(elementName);
            writer.WriteStartElement("data");
            writer.WriteAttributeString("precision", "64");
            // BlockCopy keeps the machine's in-memory byte order, so the endian attribute is taken
            // from BitConverter to tell readers how to decode the bytes.
            writer.WriteAttributeString("endian", BitConverter.IsLittleEndian ? "little" : "big");
            writer.WriteAttributeString("length", count.ToString(CultureInfo.InvariantCulture));
            writer.WriteString(Convert.ToBase64String(bytes));
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// The file name without its extension and without ".mzdata" before it.
        /// </summary>
        private static string FileBaseName(string fileName)
        {
            string name = Path.GetFileNameWithoutExtension(fileName);
            // Removes a second extension, so run.mzdata.xml yields run rather than run.mzdata;
            // seven is the length of ".mzdata", and the check ignores case.
            return name.EndsWith(".mzdata", StringComparison.OrdinalIgnoreCase) ? name.Substring(0, name.Length - 7) : name;
        }

        /// <summary>
        /// The display values of the analysis's sample-information entries by their internal
        /// names without spaces (the first entry of a name); empty when the analysis has none.
        /// </summary>
        private Dictionary<string, string> SampleValues()
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            // Only the first table of the sample-information data set is read; a missing data
            // access, data set or table gives an empty dictionary.
            DataSet sampleData = m_DataAccess == null ? null : m_DataAccess.GetSampleData(SampleCategory.SampleInformation);
            if (sampleData == null || sampleData.Tables.Count == 0)
            {
                return values;
            }
            DataTable table = sampleData.Tables[0];
            // Both columns are looked up by name; without either of them the dictionary stays
            // empty and every value falls back.
            if (!table.Columns.Contains("InternalName") || !table.Columns.Contains("DisplayValue"))
            {
                return values;
            }
            foreach (DataRow row in table.Rows)
            {
                // Spaces are removed so that an internal name such as Sample Name is found as
                // SampleName; a database null becomes an empty string through ToString.
                string name = row["InternalName"].ToString().Replace(" ", string.Empty);
                if (!values.ContainsKey(name))
                {
                    values.Add(name, row["DisplayValue"].ToString());
                }
            }
            return values;
        }

        private static string Value(Dictionary<string, string> values, string name)
        {
            string value;
            // Returning null for a missing name lets callers pick a fallback with ??.
            return values.TryGetValue(name, out value) ? value : null;
        }
    }
}
