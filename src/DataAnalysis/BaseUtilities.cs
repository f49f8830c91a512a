using System;
using System.Globalization;
using System.Text;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Text of numbers, enum values and resources, in the UI culture.
    /// </summary>
    public static class BaseUtilities
    {
        /// <summary>
        /// The text of an enum value: with displayForm its name in words (DisplayName, e.g.
        /// "Total Ion Chrom") or as declared (ShortDisplayName), in the given casing; without,
        /// the declared name. Distinct values give distinct texts. dataValueType does not change
        /// the text of an enum value.
        /// </summary>
        public static string GetEnumString(this Enum enumValue, DataValueType dataValueType, StringType stringType, StringCasing casing, bool displayForm)
        {
            string name = enumValue.ToString();
            if (!displayForm)
                return name;
            if (stringType == StringType.DisplayName)
                name = SplitWords(name);
            return casing == StringCasing.Uppercase ? name.ToUpper(CultureInfo.CurrentUICulture) : name;
        }

        /// <summary>
        /// The display name of an enum value in title case (see the other overload).
        /// </summary>
        public static string GetEnumString(this Enum enumValue, bool displayForm)
        {
            return GetEnumString(enumValue, DataValueType.Undefined, StringType.DisplayName, StringCasing.TitleCase, displayForm);
        }

        /// <summary>
        /// The value with its precision: a number of decimal places, of significant digits, or
        /// decimal places without trailing zeros (RoundedDisplay).
        /// </summary>
        public static string FormatDouble(double value, DisplayPrecisionType precisionType, long precisionDigits)
        {
            int digits = (int)Math.Max(0, Math.Min(precisionDigits, 15));
            switch (precisionType)
            {
                case DisplayPrecisionType.SignificantDigits:
                    return value.ToString("G" + Math.Max(1, digits), CultureInfo.CurrentUICulture);
                case DisplayPrecisionType.RoundedDisplay:
                    return value.ToString(digits > 0 ? "0." + new string('#', digits) : "0", CultureInfo.CurrentUICulture);
                default:
                    return value.ToString("F" + digits, CultureInfo.CurrentUICulture);
            }
        }

        /// <summary>
        /// A text of this library's resources, in the UI culture, or in the neutral one when
        /// uiCulture is false.
        /// </summary>
        public static string GetResourceString(string name, bool uiCulture)
        {
            return Agilent.MassSpectrometry.Properties.Resources.ResourceManager.GetString(name,
                uiCulture ? CultureInfo.CurrentUICulture : CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// "TotalIonChrom" gives "Total Ion Chrom", "SIMIonChrom" "SIM Ion Chrom", "DAD_TIC" "DAD TIC".
        /// </summary>
        private static string SplitWords(string name)
        {
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                char c = name[i];
                if (c == '_')
                {
                    text.Append(' ');
                    continue;
                }
                if (i > 0 && char.IsUpper(c) && name[i - 1] != '_' &&
                    (char.IsLower(name[i - 1]) || (i + 1 < name.Length && char.IsLower(name[i + 1]) && char.IsUpper(name[i - 1]))))
                {
                    text.Append(' ');
                }
                text.Append(c);
            }
            return text.ToString();
        }
    }
}
