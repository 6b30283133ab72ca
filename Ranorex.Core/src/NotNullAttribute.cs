namespace System.Diagnostics.CodeAnalysis
{
    /// <summary>
    /// The value is never null on return (the .NET Core nullable analysis attribute, for net48).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue, Inherited = false)]
    internal sealed class NotNullAttribute : Attribute
    {
    }
}
