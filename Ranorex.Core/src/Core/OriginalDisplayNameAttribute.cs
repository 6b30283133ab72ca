using System;
using System.Linq;

namespace Ranorex.Core
{
    /// <summary>
    /// Special <see cref="T:System.Attribute"/> that is used in recordable API when deriving an <see cref="T:Ranorex.Core.Element"/> from <see cref="T:System.String"/>.
    /// </summary>
    public class OriginalDisplayNameAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <target cref="OriginalDisplayNameAttribute"/> class.
        /// </summary>
        /// <param name="originalDisplayName">The original display name of an <see cref="T:Ranorex.Core.Element"/> that is stored as string value in a XmlNode.</param>
        public OriginalDisplayNameAttribute(string originalDisplayName)
        {
            // Kept exactly as given; null or empty is not rejected here, and the private setter
            // keeps it from changing after construction.
            DisplayName = originalDisplayName;
        }
        
        /// <summary>
        /// Gets the the display name of the Element as stored in <see cref="T:Ranorex.Libs.Xml.XmlNode"/>.
        /// </summary>
        /// <value>The display name.</value>
        public string DisplayName { get; private set; }
    }
}
