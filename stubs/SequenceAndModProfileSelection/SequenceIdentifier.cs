// Stand-in for the sequence and modification profile selection package's sequence identifier
// (not this project's code).
namespace Agilent.MassSpectrometry.SequenceAndModProfileSelection
{
    /// <summary>
    /// Identifies a selected sequence by name.
    /// </summary>
    public class SequenceIdentifier
    {
        private string m_Name;

        public SequenceIdentifier(string name)
        {
            m_Name = name;
        }

        public string Name
        {
            get { return m_Name; }
        }
    }
}
