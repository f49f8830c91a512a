using System;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Writes mass spectra to an mzData file.
    /// </summary>
    public class MzDataExport : IMzDataExport
    {
        public void ExportToMzData(IDataAccess dataAccess, IMzDataExportParameter parameters)
        {
            throw new NotImplementedException();
        }

        public void BeginExportingSpectrumData(IDataAccess dataAccess, IMzDataExportParameter parameters, int spectrumCount)
        {
            throw new NotImplementedException();
        }

        public void ExportSpectrum(IMassSpectrum spectrum, int spectrumNumber)
        {
            throw new NotImplementedException();
        }

        public void EndExportingSpectrumData()
        {
            throw new NotImplementedException();
        }
    }
}
