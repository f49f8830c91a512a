namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The kind of a biomolecule sequence.
    /// </summary>
    public enum SequenceType
    {
        Peptide,
        Protein,
        Oligonucleotide
    }
}
