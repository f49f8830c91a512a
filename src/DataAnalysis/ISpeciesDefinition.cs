namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// An ion species (adduct or loss).
    /// </summary>
    public interface ISpeciesDefinition
    {
        bool Active { get; }
        object ModifierFormula { get; }
        SpeciesType SpeciesType { get; }
    }
}
