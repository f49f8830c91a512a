using System;
using System.Collections.Generic;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The attributes a result supports, with their types and names.
    /// </summary>
    public interface IResultAttributeDefinitions
    {
        List<ResultAttribute> SupportedAttributes { get; }
        Type Type(ResultAttribute attribute);
        bool IsSupported(ResultAttribute attribute);
        IResultAttributeDefinitions NextLevel { get; }
        string AbbreviatedName(ResultAttribute attribute);
    }
}
