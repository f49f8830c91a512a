/*
 * Holds the id and display name of one installed script. Both are fixed at construction and read
 * through get-only properties, and QualScriptStore passes the file name without extension for
 * both.
 */
namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// An installed script: its id and display name.
    /// </summary>
    public class QualScriptDetails
    {
        private string m_ScriptID;
        private string m_DisplayName;

        public QualScriptDetails(string scriptID, string displayName)
        {
            m_ScriptID = scriptID;
            m_DisplayName = displayName;
        }

        public string ScriptID
        {
            get { return m_ScriptID; }
        }

        public string DisplayName
        {
            get { return m_DisplayName; }
        }
    }
}
