// Stand-in for the sequence viewer's printing interface (not this project's code).
namespace Agilent.MassSpectrometry.SequenceAndModProfileSelection
{
    /// <summary>
    /// Draws a sequence into image files.
    /// </summary>
    public interface IPrintSequence
    {
        /// <summary>
        /// Draws one chain at each zoom level into a file of the folder; returns the file paths.
        /// </summary>
        string[] GenerateEMF(string folder, int chainIndex, int zoomLevels);
    }
}
