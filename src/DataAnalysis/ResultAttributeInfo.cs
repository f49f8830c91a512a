namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// What is known of one result attribute; the report code reads only which attributes
    /// have it.
    /// </summary>
    public class ResultAttributeInfo
    {
    }
}
