using System;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A query over the host's data items, built from conditions on their attributes.
    /// </summary>
    public interface IDataItemQueryGenerator
    {
        void AddCondition(string attributeName, CompareOptions compareOption, object value);

        /// <summary>
        /// Whether an item meets every condition; attributeValue gives the value of the item's
        /// attribute of that name, as IAppState.GetAttributeValue does.
        /// </summary>
        bool Matches(Func<string, string> attributeValue);
    }
}
