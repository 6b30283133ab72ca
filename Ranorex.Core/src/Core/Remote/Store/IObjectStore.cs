/*
 * Generic store: Load takes a default value of T, and Save writes data of T.
 */
namespace Ranorex.Core.Remote.Store
{
    internal interface IObjectStore
    {
        T Load<T>(T defaultValue);
        void Save<T>(T data);
    }
}
