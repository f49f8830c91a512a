namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A node of the method editor: the usage keys of the parameter sets it shows.
    /// </summary>
    public class SettingsEditorItem
    {
        private string[] m_PSetUseKeyNames;

        public SettingsEditorItem(string[] pSetUseKeyNames)
        {
            m_PSetUseKeyNames = pSetUseKeyNames;
        }

        public string[] PSetUseKeyNames
        {
            get { return m_PSetUseKeyNames; }
        }
    }
}
