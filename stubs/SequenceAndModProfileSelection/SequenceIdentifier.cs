// Stand-in for the sequence and modification profile selection package's sequence identifier
// (not this project's code).
namespace Agilent.MassSpectrometry.SequenceAndModProfileSelection
{
    /// <summary>
    /// Identifies a selected sequence.
    /// </summary>
    public class SequenceIdentifier
    {
    }
}
