using System;

namespace Ranorex.Core.Remote.Infra
{
    /// <summary>
    /// Marks a class whose instances are stored as weakly typed data (e.g. JSON), so unknown members are
    /// tolerated when reading and members can be added in later versions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    internal sealed class WeaklyTypedObjectAttribute : Attribute
    {
    }
}
