/*
 * Names the data item attributes that item queries can test, as string constants. Aliases such as
 * Type, SourceGroup and DataItemGroup are set from another constant, so a condition built with
 * either name tests the same attribute.
 */
namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Names of the data item attributes that queries test; names the code uses for one
    /// attribute share its value.
    /// </summary>
    public static class DataItemXMLAttrs
    {
        public const string Id = "Id";
        public const string DataSourceID = "DataSourceID";
        public const string ItemType = "ItemType";
        /// <summary>
        /// Type is the same string as ItemType, so both name one attribute.
        /// </summary>
        public const string Type = ItemType;
        public const string Group = "Group";
        /// <summary>
        /// SourceGroup and DataItemGroup both equal Group, so changing Group's string renames all
        /// three.
        /// </summary>
        public const string SourceGroup = Group;
        public const string DataItemGroup = Group;
        public const string SpecType = "SpecType";
        public const string Visible = "Visible";
        public const string DataItemIsVisible = Visible;
        public const string IsActive = "IsActive";
        public const string IsLatest = "IsLatest";
        public const string Exists = "Exists";
        public const string Result_IsChecked = "Result_IsChecked";
        public const string SourceChromatogramID = "SourceChromatogramID";
        public const string SourcePeakID = "SourcePeakID";
        public const string SourceSpectraIdString = "SourceSpectraIdString";
    }
}
