namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Sorts a list by a result attribute.
    /// </summary>
    public interface ISortByAttribute
    {
        void Sort(ResultAttribute attribute);
        void Reverse();
    }
}
