/*
 * Stores a list of ion species definitions as a parameter value, casting the base's raw value to
 * the list type on each read; it adds no limit check or value text of its own.
 */
using System.Collections.Generic;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A parameter holding ion species definitions.
    /// </summary>
    public class SpeciesDefinitionListParameter : Parameter
    {
        public SpeciesDefinitionListParameter(string usageKey, string displayName, List<ISpeciesDefinition> value)
            : base(usageKey, displayName, value)
        {
        }

        public List<ISpeciesDefinition> Value
        {
            get { return (List<ISpeciesDefinition>)RawValue; }
            set { RawValue = value; }
        }
    }
}
