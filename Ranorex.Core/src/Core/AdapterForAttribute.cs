using System;

namespace Ranorex.Core
{
    /// <summary>
    /// Describes the flavor, category and path element an adapter class is made for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class AdapterForAttribute : Attribute
    {
        /// <summary>
        /// Creates the description for the adapter of the given flavor.
        /// </summary>
        /// <param name="flavorName">Name of the flavor the adapter is made for.</param>
        public AdapterForAttribute(string flavorName)
        {
            FlavorName = flavorName;
        }

        /// <summary>
        /// Gets the name of the flavor the adapter is made for.
        /// </summary>
        public string FlavorName { get; }

        /// <summary>
        /// Gets or sets the category the adapter is listed in.
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// Gets or sets the path element (role) the adapter stands for.
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Gets or sets the adapter's type name.
        /// </summary>
        public string TypeName { get; set; }
    }
}
