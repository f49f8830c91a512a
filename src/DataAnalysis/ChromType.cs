namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The kind of a chromatogram: the extraction kinds of the extraction parameters and the
    /// kinds a chromatogram description names.
    /// </summary>
    public enum ChromType
    {
        TotalIonChrom,
        RelTotalIonChrom,
        EIC,
        BPC,
        NLC,
        SIMIonChrom,
        MRMChrom,
        SpectrumChrom,
        AccuMZChrom,
        TotalIon,
        MassSpectrometer,
        MassSpectrometer_Custom,
        MassSpectrometer_SIM,
        MassSpectrometer_SIM_Custom,
        MassSpectrometer_MRM,
        MassSpectrometer_MRM_Custom,
        MassSpectrometer_MFE,
        MassSpectrometer_MFE_Custom,
        DAD_TIC,
        DAD_WVL,
        FLC,
        ELSD,
        ProfileUV,
        SignalProcessedUV
    }
}
