namespace Ranorex.Mvvm.Binding
{
    /// <summary>
    /// Backing store of a bind's value.
    /// </summary>
    internal interface IBindValueStore<T>
    {
        T Get();

        void Set(T value);
    }
}
