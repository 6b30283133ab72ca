namespace Ranorex.Dex.Infrastructure.Config
{
    /// <summary>
    /// Owner of an auto configuration; it loads and saves the whole configuration.
    /// </summary>
    public interface IAutoConfigRoot
    {
        void Load();

        void Save();
    }
}
