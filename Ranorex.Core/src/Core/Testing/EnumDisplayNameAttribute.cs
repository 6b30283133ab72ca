using System;
using System.ComponentModel;

namespace Ranorex.Core.Testing
{
    /// <summary>
    /// Custom DisplayName attribute for enum types
    /// </summary>
    [AttributeUsage( AttributeTargets.Field )]
    public class EnumDisplayNameAttribute : DisplayNameAttribute
    {
        /// <summary>
        /// Creates a new EnumDisplayNameAttribute instance, setting the name for localization
        /// </summary>
        /// <param name="name">display name</param>
        public EnumDisplayNameAttribute( string name ) : base( name ) { }
    }
}
