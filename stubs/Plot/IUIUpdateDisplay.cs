// Stand-in for the plot-control library's display interface (not this project's code).
namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A display that shows data items.
    /// </summary>
    public interface IUIUpdateDisplay
    {
        void AddItem(IDataItem iDataItem, bool initiatedHere);
        void DeleteItem(IDataItem iDataItem);
        void Pause();
        void Resume();
    }
}
