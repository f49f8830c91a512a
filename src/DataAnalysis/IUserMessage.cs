namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A message for the user.
    /// </summary>
    public interface IUserMessage
    {
        string Message { get; }
    }
}
