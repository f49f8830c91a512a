// Stand-in for the sequence and modification profile selection package's converters (not this
// project's code).
using System;
using System.Collections.Generic;

namespace Agilent.MassSpectrometry.SequenceAndModProfileSelection
{
    /// <summary>
    /// Reads sequence and modification profile selections from their string form.
    /// </summary>
    public static class Converters
    {
        public static void ConvertFromString(string matchInfo, ref List<SequenceIdentifier> sequences,
            ref List<ModificationProfileIdentifier> modificationProfiles)
        {
            throw new NotImplementedException();
        }
    }
}
