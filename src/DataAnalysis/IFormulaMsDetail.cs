namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The MS details of a formula.
    /// </summary>
    public interface IFormulaMsDetail
    {
        IResultAttributeDefinitions ItemAttributeDefinitions { get; }
    }
}
