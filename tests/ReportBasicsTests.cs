/*
 * Unit tests for three report helpers: the XML output of ComplexType, the ordering done by
 * DataItemComparer, and the SpecPeak attribute list. Write wraps a node in a Root element and
 * returns the written text, so the expected string pins down the exact element order. The comparer
 * tests use a stub item whose only value answers for the Mass attribute.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Agilent.MassSpectrometry.DataAnalysis;
using Agilent.MassSpectrometry.DataAnalysis.Qualitative;
using Xunit;

namespace Agilent.MassSpectrometry.Tests
{
    public class ComplexTypeTests
    {
        private static string Write(ComplexType node)
        {
            StringWriter sw = new StringWriter();
            XmlTextWriter writer = new XmlTextWriter(sw);
            writer.WriteStartElement("Root");
            node.WriteToXml(writer);
            writer.WriteEndElement();
            writer.Flush();
            return sw.ToString();
        }

        [Fact]
        public void NestedChildrenGetAForeignKeyAddedLaterAndEmptyNodesAreSkipped()
        {
            ComplexType parent = new ComplexType("SampleID", "7");
            parent.NodeName = "Compound";
            parent.Elements.Add("Name", "caffeine");
            ComplexType child = new ComplexType();
            child.NodeName = "Peak";
            child.Elements.Add("RT", "1.5");
            ComplexType empty = new ComplexType("Only", "key");
            empty.NodeName = "Empty";
            parent.Children.Add(child);
            parent.Children.Add(empty);
            // Added after the children, yet the expected output shows the foreign key on the Peak
            // child as well.
            parent.AddForeignKey("CompoundID", "3");

            // Expected order: the key, then the foreign key, then the elements, then the children.
            // Empty holds only its key and is not written at all.
            string xml = Write(parent);

            Assert.Equal("<Root><Compound><SampleID>7</SampleID><CompoundID>3</CompoundID><Name>caffeine</Name>"
                + "<Peak><CompoundID>3</CompoundID><RT>1.5</RT></Peak></Compound></Root>", xml);
        }
    }

    public class DataItemComparerTests
    {
        /// <summary>
        /// A stub item: HasValue is true only for Mass with a non-null value, and Value returns the
        /// stored object for any attribute.
        /// </summary>
        private class Item : IDataItem, IResultAttributes
        {
            private readonly ItemType m_Type;
            private readonly object m_Value;
            public Item(ItemType type, object value) { m_Type = type; m_Value = value; }
            public ItemType ItemType { get { return m_Type; } }
            public object DataObj { get { return this; } }
            public bool HasValue(ResultAttribute attribute) { return m_Value != null && attribute == ResultAttribute.Mass; }
            public object Value(ResultAttribute attribute) { return m_Value; }
            public string ValueString(ResultAttribute attribute) { return Convert.ToString(m_Value); }
            public ItemGroup ItemGroup { get { return ItemGroup.Compound; } }
            public object InnerDataObject { get { return this; } }
            public int ItemID { get { return 0; } }
            public int ParentID { get { return 0; } }
            public int DataSourceID { get { return 0; } }
            public IDisplayPreferences DisplayPreferences { get { return null; } }
            public IDictionary<string, IDisplayPreferences> DisplayPreferencesOverrides { get { return null; } }
            public ItemOrder Order(IDataItem other) { return ItemOrder.NoOrder; }
        }

        [Fact]
        public void SortsByAttributeWithItemsWithoutValueFirstAscendingAndLastDescending()
        {
            Item a = new Item(ItemType.Compound, 300.0), b = new Item(ItemType.Compound, 100.0), none = new Item(ItemType.Compound, null);
            List<IDataItem> items = new List<IDataItem> { a, none, b };

            items.Sort(new DataItemComparer(ResultAttribute.Mass, SortDirection.Ascending));
            // Ascending puts the item without a value first, then 100 before 300; descending
            // reverses all three, so that item comes last.
            Assert.Equal(new IDataItem[] { none, b, a }, items);

            items.Sort(new DataItemComparer(ResultAttribute.Mass, SortDirection.Descending));
            Assert.Equal(new IDataItem[] { a, b, none }, items);
        }

        [Fact]
        public void ItemsOfDifferentTypesThrow()
        {
            DataItemComparer comparer = new DataItemComparer(ResultAttribute.Mass, SortDirection.Ascending);
            // A Compound item and a Spectrum item cannot be compared, and the comparer throws
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => comparer.Compare(new Item(ItemType.Compound, 1.0), new Item(ItemType.Spectrum, 2.0)));
        }
    }

    public class PeakResultAttributesTests
    {
        [Fact]
        public void SpecPeakLeavesAlgorithmOut()
        {
            // SpecPeak must include MZ but must not include Algorithm.
            ResultAttribute[] attrs = PeakResultAttributes.SpecPeak;
            Assert.NotEmpty(attrs);
            Assert.DoesNotContain(ResultAttribute.Algorithm, attrs);
            Assert.Contains(ResultAttribute.MZ, attrs);
        }
    }
}
