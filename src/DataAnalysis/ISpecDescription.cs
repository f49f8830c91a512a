namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// What a spectrum is.
    /// </summary>
    public interface ISpecDescription
    {
        SpecType SpecType { get; }
        CpdMiningAlgorithm CpdMiningAlgorithm { get; }
        IMSDetails MSDetails { get; }
    }
}
