// Stand-in for the sequence and modification profile selection package's modification profile
// identifier (not this project's code).
namespace Agilent.MassSpectrometry.SequenceAndModProfileSelection
{
    /// <summary>
    /// Identifies a selected modification profile by name.
    /// </summary>
    public class ModificationProfileIdentifier
    {
        private string m_Name;

        public ModificationProfileIdentifier(string name)
        {
            m_Name = name;
        }

        public string Name
        {
            get { return m_Name; }
        }
    }
}
