using System;

namespace Ranorex.Core.Remote.Infra
{
    /// <summary>
    /// Marks a property that must have a value for the object to be valid.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
    internal sealed class RequiredValueAttribute : Attribute
    {
    }
}
