namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// What is known of the MS scans of an acquired data file.
    /// </summary>
    public interface IBDAMSScanFileInformation
    {
        /// <summary>
        /// The numbers of the scan methods (scan segments) in the file.
        /// </summary>
        int[] ScanMethodNumbers { get; }
        DeviceType DeviceType { get; }

        /// <summary>
        /// True when the file holds data of fixed cycle length, which cycle sum needs.
        /// </summary>
        bool IsFixedCycleLengthDataPresent();
    }
}
