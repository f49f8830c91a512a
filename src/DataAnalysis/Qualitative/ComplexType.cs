/*
 * Holds a tree of named nodes that is written to XML; each node has foreign keys, element values
 * and child nodes. Callers build the tree, can push a foreign key down through it, and can rename
 * nodes or elements. They then call WriteToXml, which writes foreign keys first, then elements in
 * sorted key order, then each child recursively.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

namespace Agilent.MassSpectrometry.DataAnalysis.Qualitative
{
    public class ComplexType
    {
        public string NodeName;                         // Node representing this complex type.
        public Dictionary<string, string> ForeignKeys;  // Id's of children/parents...
        public Dictionary<string, string> Elements;     // Contents of the complex type.
        public List<ComplexType> Children;

        public ComplexType()
        {
            ForeignKeys = new  Dictionary<string, string>();
            Elements = new Dictionary<string, string>();
            Children = new List<ComplexType>();
        }
        /// <summary>
        /// Starts the node with a single foreign key.
        /// </summary>
        public ComplexType(string key, string value) : this()
        {
            ForeignKeys.Add(key, value);
        }

        /// <summary>
        /// Copies every entry of the given dictionary into this node's foreign keys.
        /// </summary>
        public ComplexType(Dictionary<string, string> foreignKeys) : this()
        {
            foreach (KeyValuePair<string, string> keyValue in foreignKeys)
            {
                this.ForeignKeys.Add(keyValue.Key, keyValue.Value);
            }
        }

        /// <summary>
        /// Adds the key to this node and, recursively, to every descendant; Dictionary.Add throws
        /// ArgumentException on any node where the key already exists.
        /// </summary>
        public void AddForeignKey(string key, string value)
        {
            this.ForeignKeys.Add(key, value);
            foreach (ComplexType child in this.Children)
            {
                child.AddForeignKey(key, value);
            }
        }

        public void WriteToXml(XmlTextWriter X)
        {
            // A node with no elements and no children is skipped whole, its foreign keys included.
            if (Elements.Count == 0 && Children.Count == 0)
            {
                return;
            }
            // Write element contents

            SortedDictionary<string, string> sorted = new SortedDictionary<string, string>(this.Elements);

            X.WriteStartElement(this.NodeName);
            double numValue;
            bool isNumeric;
            foreach (KeyValuePair<string, string> key in this.ForeignKeys)
            {
                // Values that parse as a double under the current culture are rewritten in
                // invariant form, so "007" becomes "7" and "+12" becomes "12"; other values are
                // written as they are.
                isNumeric = Double.TryParse(key.Value, out numValue);
                if (isNumeric)
                {
                    X.WriteElementString(key.Key, numValue.ToString(NumberFormatInfo.InvariantInfo));
                }
                else
                {
                    X.WriteElementString(key.Key, key.Value);
                }
            }

            foreach (KeyValuePair<string, string> kvp in sorted)
            {
                isNumeric = Double.TryParse(kvp.Value, out numValue);
                if (isNumeric)
                {
                    X.WriteElementString(kvp.Key, numValue.ToString(NumberFormatInfo.InvariantInfo));
                }
                else
                {
                    X.WriteElementString(kvp.Key, kvp.Value);
                }
            }
            
            // Children are written inside this node's element, after its own values.
            foreach (ComplexType child in this.Children)
            {
                child.WriteToXml(X);
            }

            X.WriteEndElement();
        }

        /// <summary>
        /// Renames the first matching node on each branch and does not look below it, so a matching
        /// node nested under another match keeps its old name.
        /// </summary>
        public void ReplaceNodeName(string oldName, string newName)
        {
            if (this.NodeName == oldName)
            {
                this.NodeName = newName;
                return;
            }

            foreach (ComplexType child in this.Children)
            {
                child.ReplaceNodeName(oldName, newName);
            }
        }

        /// <summary>
        /// Renames the key in both dictionaries across the whole subtree and keeps its value; Add
        /// throws on any node that has both oldName and newName as keys.
        /// </summary>
        public void ReplaceElementName(string oldName, string newName)
        {
            if (this.ForeignKeys.ContainsKey(oldName))
            {
                string value = ForeignKeys[oldName];
                ForeignKeys.Remove(oldName);
                ForeignKeys.Add(newName, value);
            }

            if (this.Elements.ContainsKey(oldName))
            {
                string value = Elements[oldName];
                Elements.Remove(oldName);
                Elements.Add(newName, value);
            }
            foreach (ComplexType child in this.Children)
            {
                child.ReplaceElementName(oldName, newName);
            }
        }
    }
}
