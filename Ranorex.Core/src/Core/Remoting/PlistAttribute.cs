using System;

namespace Ranorex.Core.Remoting
{
    /// <summary>
    /// Matches plist key to attribute names.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class PListAttribute : Attribute
    {
        /// <summary>
        /// Sets the custom name for plist property
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Initializes a new instance of the plist key-value construct which will be added to plist
        /// </summary>
        /// <param name="name">The custom name for property</param>
        public PListAttribute(string name)
        {
            this.Name = name;
        }
    }
}
