namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A result attached to a data object.
    /// </summary>
    public interface IResult
    {
    }
}
