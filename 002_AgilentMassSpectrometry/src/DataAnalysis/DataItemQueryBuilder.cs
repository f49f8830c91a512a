using System;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Builds a data item query whose conditions all must hold.
    /// </summary>
    public class DataItemQueryBuilder : IDataItemQueryGenerator
    {
        public void AddCondition(string attributeName, CompareOptions compareOption, object value)
        {
            throw new NotImplementedException();
        }

        public void ClearConditions()
        {
            throw new NotImplementedException();
        }

        public bool Matches(Func<string, string> attributeValue)
        {
            throw new NotImplementedException();
        }
    }
}
