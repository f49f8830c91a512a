namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The molecular feature extraction algorithm; a compound's details are looked up by this type.
    /// </summary>
    public class FindCpdsMassHunter
    {
    }
}
