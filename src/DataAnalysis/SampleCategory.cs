namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A category of sample data of an analysis.
    /// </summary>
    public enum SampleCategory
    {
        All,
        SampleInformation,
        AcquisitionParameters
    }
}
