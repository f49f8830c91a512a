namespace Agilent.MassSpectrometry.Properties {
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings m_Value = null;
        private static object m_SyncObject = new object();
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Value 
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            get 
            {
                if (null == m_Value)
                {
                    global::System.Threading.Monitor.Enter(m_SyncObject);
                    try
                    {
                        if (null == m_Value)
                        {
                            m_Value = new Settings();
                        }
                    }
                    finally
                    {
                        global::System.Threading.Monitor.Exit(m_SyncObject);
                    }
                }
                return m_Value;
            }
        }
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
    }
}
