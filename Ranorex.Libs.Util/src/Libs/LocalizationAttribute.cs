using System;

namespace Ranorex.Libs
{
    /// <summary>
    /// Names the resource that holds the display text of an enum member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    internal sealed class LocalizationAttribute : Attribute
    {
        public LocalizationAttribute(string resourceName, string resourceKey)
        {
            ResourceName = resourceName;
            ResourceKey = resourceKey;
        }

        /// <summary>Base name of the resources, looked up in the assembly of the enum.</summary>
        public string ResourceName { get; }

        public string ResourceKey { get; }
    }
}
