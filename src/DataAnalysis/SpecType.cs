/*
 * Names the kinds of spectrum as enum members numbered from zero in declaration order, so
 * inserting a member would shift the value of every member after it.
 */
namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The kind of a spectrum.
    /// </summary>
    public enum SpecType
    {
        MassSpectrum,
        UvSpectrum,
        DeconvolutedSpectrum,
        DeconvolutedMolecularSpectrum,
        MolecularSpectrum,
        SpeciesSpectrum,
        NISTToxicity,
        MFE_Library,
        MFEMetSted_Library,
        MFEProtein_Deconvolution,
        Peaks,
        Profiled,
        TotalSpec,
        FormulaAnnotation,
        WholeChromXRange,
        ChromXMaxPeakHeightRange
    }
}
