namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The part of the program a user message comes from.
    /// </summary>
    public enum ProgramModule
    {
        Qualitative,
        QualReport,
        Report,
        Reports
    }
}
