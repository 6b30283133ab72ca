namespace Ranorex.Plugin.Wpf.Core.Collections
{
    /// <summary>
    /// A dictionary key that holds its target weakly and keeps the target's hash code.
    /// </summary>
    internal interface IWeakKeyReference<T> where T : class
    {
        int GetTargetHashCode();

        bool TryGetTarget(out T target);
    }
}
