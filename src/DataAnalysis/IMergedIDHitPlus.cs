namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The merged best identification hit.
    /// </summary>
    public interface IMergedIDHitPlus
    {
        IResultAttributeDefinitions ItemAttributeDefinitions { get; }
    }
}
