namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// What a chromatogram is.
    /// </summary>
    public interface IChromDescription
    {
        ChromType ChromType { get; }
        ChromSubType ChromSubType { get; }
        object DataSource { get; }
        IMSDetails MSDetails { get; }
    }
}
