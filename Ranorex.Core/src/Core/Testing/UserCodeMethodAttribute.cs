using System;

namespace Ranorex.Core.Testing
{
    /// <summary>
    /// Attribute used to mark a method as user code method.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class UserCodeMethodAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserCodeMethodAttribute"/> class.
        /// </summary>
        public UserCodeMethodAttribute()
        {
        }
    }
}
