namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Generates a report on analyses or data items.
    /// </summary>
    public interface IReportGenerator
    {
        void GenerateReport(IAppState appState, IPSetReportCommand reportCommandParams, IAnalysis[] selectedAnalyses);
        void GenerateReport(IAppState appState, IPSetReportCommand reportCommandParams, IDataItem[] selectedDataItems);
    }
}
