using System;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The chemical data dictionary: modification profiles by id or name.
    /// </summary>
    public interface IChemDataDictionary
    {
        IModificationProfile GetModificationProfile(Guid id);
        IModificationProfile GetModificationProfile(string name);
    }
}
