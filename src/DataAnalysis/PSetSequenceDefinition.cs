/*
 * Describes a biomolecule sequence to match as plain properties, none of them added to the set's
 * parameter list. The constructor gives the list and sequence properties empty values, and
 * ImportSequenceAndModProfile then fills in the name and both variable-modification lists from a
 * chosen sequence and its modification profiles.
 */
using System.Collections.Generic;
using Agilent.MassSpectrometry.SequenceAndModProfileSelection;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The definition of a biomolecule sequence to match.
    /// </summary>
    public class PSetSequenceDefinition : ParameterSet
    {
        public PSetSequenceDefinition()
            : base("SequenceDefinition", "Sequence definition")
        {
            // Starting empty rather than null lets callers enumerate these collections before any
            // import.
            Reagents = new List<string>();
            Chains = new List<string>();
            VariableModificationProfilesProteinDigest = new string[0];
            VariableModificationProfilesProtein = new string[0];
        }

        public string Name { get; set; }
        public string CombinedName { get; set; }
        public string FileLocation { get; set; }
        public SequenceType ProteinSequenceType { get; set; }
        public string ProteinFormula { get; set; }
        public double MonoisotopicMass { get; set; }
        public double AverageMass { get; set; }
        public List<string> Reagents { get; set; }
        public int MissedCleavage { get; set; }
        public List<string> Chains { get; set; }
        public IEnumerable<string> VariableModificationProfilesProteinDigest { get; set; }
        public IEnumerable<string> VariableModificationProfilesProtein { get; set; }

        /// <summary>
        /// Takes the selected sequence's name, and the selected modification profiles as the
        /// variable modifications of the protein and of its digest.
        /// </summary>
        public void ImportSequenceAndModProfile(SequenceIdentifier sequence, List<ModificationProfileIdentifier> modificationProfiles)
        {
            // A null sequence throws here, and a null profile list throws at the ConvertAll call.
            Name = sequence.Name;
            List<string> names = modificationProfiles.ConvertAll(profile => profile.Name);
            // Both properties receive the same list instance, so the protein and its digest end up
            // with identical profile names, in the order given.
            VariableModificationProfilesProtein = names;
            VariableModificationProfilesProteinDigest = names;
        }
    }
}
