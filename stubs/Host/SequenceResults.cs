// Stand-in for the host application's sequence matching (not this project's code): the sequence
// coverage results of an analysis, the method's list of sequences to match and the chemical data
// dictionary of modification profiles.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Agilent.MassSpectrometry.DataAnalysis.Host
{
    /// <summary>
    /// How far a sequence (or, when sequenceMatch is false, a mass) was matched by the compounds.
    /// </summary>
    public class SequenceCoverageResult : ISequenceCoverageResults
    {
        public SequenceCoverageResult(PSetSequenceDefinition definition, double coverage, bool isSequenceMatch, double targetMass)
        {
            psSeqDef = definition;
            percentageCoverage = coverage;
            sequenceMatch = isSequenceMatch;
            mass = targetMass;
        }

        public PSetSequenceDefinition psSeqDef { get; private set; }
        public double percentageCoverage { get; private set; }
        public bool sequenceMatch { get; private set; }
        public double mass { get; private set; }
    }

    /// <summary>
    /// The sequences the method matches.
    /// </summary>
    public class SequenceList : SettingsSet, IPSetSequenceList
    {
        private List<PSetSequenceDefinition> m_Sequences;

        public SequenceList(IEnumerable<PSetSequenceDefinition> sequences)
            : base(QualDAMethod.ParamKeySequenceMatching_Sequences, "Sequences to match")
        {
            m_Sequences = sequences.ToList();
        }

        public ICoreList<T> GetSequenceDefinitions<T>()
        {
            return new CoreList<T>(m_Sequences.Cast<T>());
        }
    }

    /// <summary>
    /// A list of items.
    /// </summary>
    public class CoreList<T> : List<T>, ICoreList<T>
    {
        public CoreList(IEnumerable<T> items)
            : base(items)
        {
        }
    }

    /// <summary>
    /// The modification profiles the program knows, by id and by name.
    /// </summary>
    public class ChemDataDictionary : IChemDataDictionary
    {
        private List<ModificationProfile> m_Profiles;

        public ChemDataDictionary(IEnumerable<ModificationProfile> profiles)
        {
            m_Profiles = profiles.ToList();
        }

        public IModificationProfile GetModificationProfile(Guid id)
        {
            return m_Profiles.FirstOrDefault(profile => profile.Id == id);
        }

        public IModificationProfile GetModificationProfile(string name)
        {
            return m_Profiles.FirstOrDefault(profile => profile.ModificationProfileName == name);
        }
    }

    /// <summary>
    /// A named set of modifications.
    /// </summary>
    public class ModificationProfile : IModificationProfile
    {
        public ModificationProfile(Guid id, string name)
        {
            Id = id;
            ModificationProfileName = name;
        }

        public Guid Id { get; private set; }
        public string ModificationProfileName { get; private set; }
    }
}
