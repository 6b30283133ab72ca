using System;

namespace Ranorex.Core.Testing
{
    /// <summary>
    /// Attribute used to mark (read-only) properties as test variable access point.<br />
    /// Property annotated with this attribute will be available via script to access test variable.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class TestVariableAttribute : Attribute
    {
        /// <summary>
        /// Create new attribute with given guid.
        /// </summary>
        /// <param name="guid">GUID of referenced test variable.</param>
        public TestVariableAttribute(
            string guid)
        {
            // The string is stored as given and is not parsed as a GUID.
            Guid = guid;
        }

        /// <summary>
        /// The unique identifier of the variable.
        /// </summary>
        public string Guid
        {
            // The private setter means only the constructor assigns the value.
            get;
            private set;
        }
    }
}
