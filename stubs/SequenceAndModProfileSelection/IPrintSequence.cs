// Stand-in for the sequence viewer's printing interface (not this project's code).
namespace Agilent.MassSpectrometry.SequenceAndModProfileSelection
{
    /// <summary>
    /// Draws a sequence into image files.
    /// </summary>
    public interface IPrintSequence
    {
        /// <summary>
        /// Draws one chain at each zoom level into an image file of the folder; returns the file
        /// names (in the folder), one per zoom level.
        /// </summary>
        string[] GenerateEMF(string folder, int chainIndex, int zoomLevels);
    }
}
