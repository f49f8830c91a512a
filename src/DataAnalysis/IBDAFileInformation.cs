namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// What is known of an acquired data file.
    /// </summary>
    public interface IBDAFileInformation
    {
        SeparationTechnique SeparationTechnique { get; }
        IRMStatus IRMStatus { get; }

        /// <summary>
        /// The MS scan part of the file, or null when it holds no MS data.
        /// </summary>
        IBDAMSScanFileInformation MSScanFileInformation { get; }
    }
}
