using System;
using System.Collections;
using System.Collections.Generic;

namespace Ranorex.Core.Path
{
    /// <summary>
    /// The attributes of an element (in order, e.g. by weight) together with their values as text.
    /// </summary>
    public sealed class AttributeCollection : IEnumerable<KeyValuePair<AttributeDescriptor, string>>
    {
        private readonly List<AttributeDescriptor> attributes;
        private readonly Dictionary<string, string> values;

        public AttributeCollection()
            : this(0)
        {
        }

        public AttributeCollection(int capacity)
        {
            attributes = new List<AttributeDescriptor>(capacity);
            values = new Dictionary<string, string>(capacity, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>Gets the attributes in the order they were added.</summary>
        public IList<AttributeDescriptor> Attributes
        {
            get { return attributes.AsReadOnly(); }
        }

        /// <summary>Gets the number of attributes.</summary>
        public int Count
        {
            get { return attributes.Count; }
        }

        /// <summary>Gets the value of the attribute with the given name, or <c>null</c>.</summary>
        public string this[string attributeName]
        {
            get
            {
                string value;
                return attributeName != null && values.TryGetValue(attributeName, out value) ? value : null;
            }
        }

        /// <summary>Adds an attribute with its value (a later value of the same attribute replaces the earlier one).</summary>
        public void Add(AttributeDescriptor attribute, string value)
        {
            if (attribute == null) throw new ArgumentNullException("attribute");
            if (!values.ContainsKey(attribute.Name))
                attributes.Add(attribute);
            values[attribute.Name] = value;
        }

        /// <summary>Whether an attribute with the given name is contained.</summary>
        public bool Contains(string attributeName)
        {
            return attributeName != null && values.ContainsKey(attributeName);
        }

        public IEnumerator<KeyValuePair<AttributeDescriptor, string>> GetEnumerator()
        {
            foreach (var attribute in attributes)
                yield return new KeyValuePair<AttributeDescriptor, string>(attribute, values[attribute.Name]);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
