namespace Ranorex.Dex.Infrastructure.Config
{
    /// <summary>
    /// Where a configuration of type T is read from and written to.
    /// </summary>
    public interface IConfigStore<T>
    {
        bool CanLoad();

        string ReadRawText();

        T Load();

        void Save(T config);
    }
}
