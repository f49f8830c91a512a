namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// One identification result of a compound.
    /// </summary>
    public interface IIdentificationResults : IResultAttributeDefinitions, IResultAttributes
    {
    }
}
