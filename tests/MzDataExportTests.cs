/*
 * Checks that MzDataExport writes one spectrum into an mzData XML file whose base64 m/z and
 * intensity arrays decode back to the exact points. The test calls Begin, ExportSpectrum and End
 * in that order on a temporary file, then loads the file with XmlDocument and reads both arrays
 * through Decode. The file is deleted in a finally block, so it goes even when an assertion fails.
 */
using System;
using System.IO;
using System.Xml;
using Agilent.MassSpectrometry.DataAnalysis;
using Agilent.MassSpectrometry.GUI.Plot;
using Xunit;

namespace Agilent.MassSpectrometry.Tests
{
    public class MzDataExportTests
    {
        /// <summary>
        /// A minimal spectrum in which only XValues and YValues carry data; every other member
        /// returns null, false or a fixed title.
        /// </summary>
        private class Spectrum : IMassSpectrum, IPlotPoints
        {
            public double[] XValues { get; set; }
            public double[] YValues { get; set; }
            public IPeakList PeakList { get { return null; } }
            public IResultList ResultList { get { return null; } }
            public IFXDataLimits Limits { get { return null; } }
            public string Title { get { return "+ Scan (0.51 min)"; } }
            public bool Manufactured { get { return false; } }
            public IMSActualsInfo MSActualsInfo { get { return null; } }
            public ISpecDescription Description { get { return null; } }
        }

        /// <summary>
        /// Finds the named array's data element and requires 64-bit precision and the machine's own
        /// byte order, so the raw bytes can be copied straight into doubles. The result is sized
        /// from the length attribute; for example, three doubles are 24 bytes with length 3.
        /// </summary>
        private static double[] Decode(XmlDocument doc, string arrayName)
        {
            XmlElement data = (XmlElement)doc.SelectSingleNode("/mzData/spectrumList/spectrum/" + arrayName + "/data");
            Assert.Equal("64", data.GetAttribute("precision"));
            Assert.Equal(BitConverter.IsLittleEndian ? "little" : "big", data.GetAttribute("endian"));
            byte[] bytes = Convert.FromBase64String(data.InnerText);
            double[] values = new double[int.Parse(data.GetAttribute("length"))];
            // BlockCopy counts bytes, so bytes.Length fills exactly length doubles only when the
            // two agree.
            Buffer.BlockCopy(bytes, 0, values, 0, bytes.Length);
            return values;
        }

        [Fact]
        public void ExportedSpectrumArraysDecodeToTheSpectrumPoints()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".mzdata.xml");
            Spectrum spectrum = new Spectrum { XValues = new[] { 118.0862, 322.0481, 622.029 }, YValues = new[] { 1520.5, 98000.0, 4.25 } };
            MzDataExport export = new MzDataExport();
            try
            {
                export.BeginExportingSpectrumData(null, new MzDataExportParameter { FileName = file }, 2);
                export.ExportSpectrum(spectrum, 1);
                export.EndExportingSpectrumData();

                XmlDocument doc = new XmlDocument();
                doc.Load(file);
                Assert.Equal("1", doc.SelectSingleNode("/mzData/spectrumList/@count").Value);
                // The spectrum id matches the 1 passed to ExportSpectrum, and the list count
                // matches the single spectrum exported.
                Assert.Equal("1", doc.SelectSingleNode("/mzData/spectrumList/spectrum/@id").Value);
                Assert.Equal(spectrum.XValues, Decode(doc, "mzArrayBinary"));
                Assert.Equal(spectrum.YValues, Decode(doc, "intenArrayBinary"));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
