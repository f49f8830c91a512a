/*
 * Names the algorithm behind a compound; no value has an explicit number, so each takes its
 * position, Classic being zero.
 */
namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The algorithm that found a compound.
    /// </summary>
    public enum CpdMiningAlgorithm
    {
        Classic,
        MFE,
        MFECpdEic,
        MFECpdEicMoleculeFeature,
        MFEProtein,
        MFEProteinDecon,
        MolecularFeatureExtractor,
        SmartFormula,
        Spectral,
        Spectral_MBF,
        BBCid,
        PeakGroupAllIons,
        AutoTarget,
        iCeptR,
        NISTTox
    }
}
