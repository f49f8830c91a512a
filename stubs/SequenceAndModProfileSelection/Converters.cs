// Stand-in for the sequence and modification profile selection package's converters (not this
// project's code).
using System;
using System.Collections.Generic;

namespace Agilent.MassSpectrometry.SequenceAndModProfileSelection
{
    /// <summary>
    /// Reads sequence and modification profile selections from their string form: entries
    /// separated by ';', each "Sequence=name" or "ModificationProfile=name"; other entries are
    /// not selections and are passed over.
    /// </summary>
    public static class Converters
    {
        public static void ConvertFromString(string matchInfo, ref List<SequenceIdentifier> sequences,
            ref List<ModificationProfileIdentifier> modificationProfiles)
        {
            sequences = new List<SequenceIdentifier>();
            modificationProfiles = new List<ModificationProfileIdentifier>();
            foreach (string entry in matchInfo.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = entry.Split(new char[] { '=' }, 2);
                if (parts.Length < 2)
                    continue;
                string kind = parts[0].Trim();
                if (kind == "Sequence")
                    sequences.Add(new SequenceIdentifier(parts[1].Trim()));
                else if (kind == "ModificationProfile")
                    modificationProfiles.Add(new ModificationProfileIdentifier(parts[1].Trim()));
            }
        }
    }
}
