using Ranorex.Common.Data;
using Ranorex.Libs.Xml;
using System;
using System.ComponentModel;

namespace Ranorex.Core
{
    /// <summary>
    /// Element that has a Name and a Description.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class Descriptor : IEquatable<Descriptor>, IComparable<Descriptor>
    {
        /// <summary>
        /// The name is derived from the display name and is the only field used by equality,
        /// hashing and ordering; the description takes no part.
        /// </summary>
        private readonly string name;
        private readonly string displayName;
        private string description;

        /// <summary>
        /// Initializes a new Descriptor using the specified display name and description.
        /// </summary>
        /// <param name="displayName">The display name.</param>
        /// <param name="description">The description.</param>
        public Descriptor(string displayName, string description)
        {
            // Checked first, so a null or empty display name, or one containing '#', raises
            // RanorexCoreException instead of failing inside ToLowerInvariant.
            AssertValidName(displayName, "displayName");

            name = CreateCaseInsensitiveIdentifier(displayName);
            this.displayName = displayName;
            // Goes through the setter, so a null description throws ArgumentNullException.
            this.Description = description;
        }

        /// <summary>
        /// Reads the same keys that AddXmlNode writes, so a saved descriptor can be read back.
        /// </summary>
        internal Descriptor(XmlNode node) : this(node["displayName"], node["description"]) { }
        
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name (identifier) of the Descriptor.
        /// </value>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>
        /// The display name of Descriptor.
        /// </value>
        public string DisplayName
        {
            get { return displayName; }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>
        /// The description of this Descriptor.
        /// </value>
        public string Description
        {
            get { return description; }
            protected set
            {
                if (value == null)
                    throw new ArgumentNullException("value");

                description = value;
            }
        }
        
        /// <summary>
        /// Creates a case insensitive identifier.
        /// </summary>
        /// <param name="displayName">The display name.</param>
        /// <returns></returns>
        public static string CreateCaseInsensitiveIdentifier(string displayName)
        {
            // For example "Login Button" and "LOGIN BUTTON" both give "login button", so
            // descriptors with those display names are equal.
            return displayName.ToLowerInvariant();
        }

        /// <summary>
        /// Operator ==.
        /// </summary>
        /// <param name="d1">The d1.</param>
        /// <param name="d2">The d2.</param>
        /// <returns></returns>
        public static bool operator ==(Descriptor d1, Descriptor d2)
        {
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(d1, d2))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)d1 == null) || ((object)d2 == null))
            {
                // The casts to object keep these null checks from calling this operator again.
                return false;
            }

            // Return true if the fields match:
            return d1.Equals(d2);
        }

        /// <summary>
        /// Operator !=.
        /// </summary>
        /// <param name="d1">The d1.</param>
        /// <param name="d2">The d2.</param>
        /// <returns></returns>
        public static bool operator !=(Descriptor d1, Descriptor d2)
        {
            return !(d1 == d2);
        }

        /// <summary>
        /// Returns a System.String that represents the current System.Object.
        /// </summary>
        /// <returns>
        /// A System.String that represents the current System.Object.
        /// </returns>
        public override string ToString()
        {
            return DisplayName;
        }

        /// <summary>
        /// Determines whether the specified <see cref="Descriptor">Descriptor</see> is equal to this instance.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns>
        /// 	<c>true</c> if the specified <see cref="Descriptor">Descriptor</see> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(Descriptor other)
        {
            // This goes through operator ==, which handles null without calling Equals, so there
            // is no recursion.
            if (other == (Descriptor)null)
                return false;
            return this.name == other.name;
        }

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object"/> to compare with the current <see cref="T:System.Object"/>.</param>
        /// <returns>
        /// true if the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as Descriptor);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // Hashes the lowercase name, so equal descriptors always hash alike.
            return name.GetHashCode();
        }

        /// <summary>
        /// Determines whether the specified <see cref="Descriptor">Descriptor</see> is equal to this instance.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns>
        /// 	<c>true</c> if the specified <see cref="Descriptor">Descriptor</see> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public virtual int CompareTo(Descriptor other)
        {
            // A null other sorts before this instance.
            if (other == (Descriptor)null)
                return 1;
            // Ordinal comparison of lowercase names, so order follows character codes, not
            // culture.
            return string.Compare(this.name, other.name, StringComparison.Ordinal);
        }
        
        internal static void AssertValidName(string name, string argName)
        {
            if (string.IsNullOrEmpty(name))
                throw new RanorexCoreException("'" + argName + "'' must not be null or empty.");
            else if (name.IndexOf('#') > -1)
                throw new RanorexCoreException("'" + argName + "' must not contain the '#' character.");
        }
        
        /// <summary>
        /// Only displayName and description are written; the name is rebuilt from displayName when
        /// read.
        /// </summary>
        internal virtual XmlNode AddXmlNode(XmlNode parent, string tagName)
        {
            var node = parent.AddElement(tagName);
            node["displayName"] = displayName;
            node["description"] = description;
            return node;
        }
    }
}
