using System.Collections.Generic;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The host application's state: its parameter sets, data items and error reporting.
    /// </summary>
    public interface IAppState
    {
        IParameterSet GetParameterSet(string usageKey);
        IParameterSet GetParameterSetNoValidate(string usageKey);
        IDataItem[] QueryForDataItems(IDataItemQueryGenerator query);
        IDataItem GetDataItem(int itemId);
        List<IDataItem> GetChildDataItems(int itemId);
        string GetAttributeValue(int itemId, string attributeName);
        IDAMethod CurrentDAMethod { get; }
        bool IsCurrentDAMethodDirty();
        IThreadErrorReporter ThreadErrorReporter { get; }
    }
}
