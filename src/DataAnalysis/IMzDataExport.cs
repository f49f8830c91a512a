namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Exports mass spectra to an mzData file: a whole analysis, or chosen spectra one by one.
    /// </summary>
    public interface IMzDataExport
    {
        void ExportToMzData(IDataAccess dataAccess, IMzDataExportParameter parameters);
        void BeginExportingSpectrumData(IDataAccess dataAccess, IMzDataExportParameter parameters, int spectrumCount);
        void ExportSpectrum(IMassSpectrum spectrum, int spectrumNumber);
        void EndExportingSpectrumData();
    }
}
