namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The MS/MS details of a formula.
    /// </summary>
    public interface IFormulaMsMsDetail
    {
        IResultAttributeDefinitions ItemAttributeDefinitions { get; }
    }
}
