using System;

namespace Ranorex.Core.Testing
{
    /// <summary>
    /// Attribute used to mark a class as user code collection.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class UserCodeCollectionAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserCodeCollectionAttribute"/> class.
        /// </summary>
        public UserCodeCollectionAttribute()
        {
        }
    }
}
