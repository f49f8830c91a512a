/*
 * Describes a compound found in an analysis: its time span, mass, height, identification state and
 * results, plus details fetched by passing the type of the algorithm that made them.
 */
using System;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A compound found in an analysis.
    /// </summary>
    public interface ICompound : IResultAttributes, IResultAttributeDefinitions
    {
        IResultList ResultList { get; }
        int CompoundNumber { get; }
        CpdMiningAlgorithm CpdMiningAlgorithm { get; }
        double StartTime { get; }
        double EndTime { get; }
        double Mass { get; }
        double Height { get; }
        bool IsIdentified { get; }
        double SignificantIonMz { get; }
        object GetCpdDetails(Type algorithmType);
    }
}
