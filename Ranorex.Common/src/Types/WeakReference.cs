namespace Ranorex.Common.Types
{
    /// <summary>
    /// Typed weak reference; <see cref="Target"/> is null once the object was collected.
    /// </summary>
    public sealed class WeakReference<T>
        where T : class
    {
        private readonly System.WeakReference reference;

        public WeakReference(T target)
        {
            reference = new System.WeakReference(target);
        }

        public T Target => reference.Target as T;
    }
}
