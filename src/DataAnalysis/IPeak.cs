namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A peak of a peak list.
    /// </summary>
    public interface IPeak
    {
        IResultAttributeDefinitions ResultAttributeDefinitions { get; }
        double CenterX { get; }
        double Height { get; }
        bool IsSpecial { get; }
        int ID { get; }
    }
}
