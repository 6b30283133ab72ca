/*
 * Declares saving, loading, reloading and destroying one stored value of type T.
 */
namespace Ranorex.Contracts.Integrations
{
    internal interface IDataStore<T>
    {
        void Save(T data);
        T Load();
        void Destroy();
        void Reload();
    }
}
