// Stand-in for the host application's result objects (not this project's code): the attribute
// values of a peak, compound, search hit or formula, and the result list of a data object.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Agilent.MassSpectrometry.DataAnalysis.Host
{
    /// <summary>
    /// Result attribute values in the order they were set; the object is its own definitions.
    /// </summary>
    public class ResultAttributeValues : IResultAttributes, IResultAttributeDefinitions
    {
        private static readonly ResultAttribute[] IntegerAttributes =
        {
            ResultAttribute.SpikesCount, ResultAttribute.Charge, ResultAttribute.HitCount, ResultAttribute.NumHits,
            ResultAttribute.TopHitCount, ResultAttribute.BestHitIndex, ResultAttribute.NumSpectraHit, ResultAttribute.ProteinDeconvMatch
        };

        private List<ResultAttribute> m_Attributes = new List<ResultAttribute>();
        private Dictionary<ResultAttribute, object> m_Values = new Dictionary<ResultAttribute, object>();

        public void SetValue(ResultAttribute attribute, object value)
        {
            if (!m_Values.ContainsKey(attribute))
                m_Attributes.Add(attribute);
            m_Values[attribute] = value;
        }

        /// <summary>
        /// Sets an attribute from its text: counts as int, other numbers as double, true/false
        /// as bool, anything else as string.
        /// </summary>
        public void SetValue(string attributeName, string text)
        {
            ResultAttribute attribute = (ResultAttribute)Enum.Parse(typeof(ResultAttribute), attributeName);
            double number;
            bool flag;
            if (IntegerAttributes.Contains(attribute))
                SetValue(attribute, int.Parse(text, CultureInfo.InvariantCulture));
            else if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                SetValue(attribute, number);
            else if (bool.TryParse(text, out flag))
                SetValue(attribute, flag);
            else
                SetValue(attribute, text);
        }

        /// <summary>
        /// The value as a number, or the fallback when there is none.
        /// </summary>
        public double Number(ResultAttribute attribute, double fallback)
        {
            return HasValue(attribute) ? Convert.ToDouble(m_Values[attribute], CultureInfo.InvariantCulture) : fallback;
        }

        public bool HasValue(ResultAttribute attribute)
        {
            return m_Values.ContainsKey(attribute);
        }

        public object Value(ResultAttribute attribute)
        {
            return m_Values[attribute];
        }

        public string ValueString(ResultAttribute attribute)
        {
            return Convert.ToString(m_Values[attribute], CultureInfo.InvariantCulture);
        }

        public List<ResultAttribute> SupportedAttributes
        {
            get { return new List<ResultAttribute>(m_Attributes); }
        }

        public Type Type(ResultAttribute attribute)
        {
            return HasValue(attribute) ? m_Values[attribute].GetType() : typeof(string);
        }

        public bool IsSupported(ResultAttribute attribute)
        {
            return HasValue(attribute);
        }

        /// <summary>
        /// The definitions of the items this result holds; null for a result without items.
        /// </summary>
        public virtual IResultAttributeDefinitions NextLevel
        {
            get { return null; }
        }

        public string AbbreviatedName(ResultAttribute attribute)
        {
            return attribute.ToString();
        }
    }

    /// <summary>
    /// The results of a data object: its peak list and search and formula results.
    /// </summary>
    public class ResultList : List<IResult>, IResultList
    {
        public IResult ResultOfType(Type type)
        {
            return this.FirstOrDefault(result => type.IsInstanceOfType(result));
        }
    }
}
