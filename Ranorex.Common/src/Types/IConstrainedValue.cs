namespace Ranorex.Common.Types
{
    /// <summary>
    /// Marks a value type whose instances are validated on construction.
    /// </summary>
    /// <typeparam name="T">The constrained type itself.</typeparam>
    public interface IConstrainedValue<T>
    {
    }
}
