namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Hides peaks of a peak list.
    /// </summary>
    public interface IPeakHiding
    {
        void HideByIdx(int startIndex, int endIndex);
    }
}
