namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A data analysis method.
    /// </summary>
    public interface IDAMethod
    {
        string MethodName { get; }
        string MethodDirectoryPath { get; }
    }
}
