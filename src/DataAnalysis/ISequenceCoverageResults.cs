namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// How well a sequence matches the compounds found.
    /// </summary>
    public interface ISequenceCoverageResults
    {
        PSetSequenceDefinition psSeqDef { get; }
        double percentageCoverage { get; }
        bool sequenceMatch { get; }
        double mass { get; }
    }
}
