namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The allowed count range of one element in a formula.
    /// </summary>
    public interface IElementLimit
    {
        string Element { get; }
        int MinimumNumber { get; }
        int MaximumNumber { get; }
    }
}
