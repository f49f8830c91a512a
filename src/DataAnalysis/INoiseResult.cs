using System.Collections.Generic;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The signal-to-noise result of a chromatogram.
    /// </summary>
    public interface INoiseResult
    {
        NoiseType NoiseType { get; }
        SignalType SignalType { get; }
        double NoiseMultiplier { get; }
        double NoiseValue { get; }
        IEnumerable<IMinMaxRange> NoiseRegions { get; }
    }
}
