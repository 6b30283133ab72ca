namespace System.Diagnostics.CodeAnalysis
{
    /// <summary>
    /// Null is allowed as input (the .NET Core nullable analysis attribute, for net48).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Property, Inherited = false)]
    internal sealed class AllowNullAttribute : Attribute
    {
    }
}
