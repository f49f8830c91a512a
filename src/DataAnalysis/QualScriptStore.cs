using System.IO;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The scripts installed for the qualitative program: the files of the Scripts folder beside
    /// this library, each known by its file name without extension.
    /// </summary>
    public static class QualScriptStore
    {
        public static QualScriptDetails[] GetAvailableScripts()
        {
            string folder = Path.Combine(Path.GetDirectoryName(typeof(QualScriptStore).Assembly.Location), "Scripts");
            if (!Directory.Exists(folder))
                return new QualScriptDetails[0];
            string[] files = Directory.GetFiles(folder);
            QualScriptDetails[] scripts = new QualScriptDetails[files.Length];
            for (int i = 0; i < files.Length; i++)
            {
                string name = Path.GetFileNameWithoutExtension(files[i]);
                scripts[i] = new QualScriptDetails(name, name);
            }
            return scripts;
        }
    }
}
