namespace Ranorex.Core
{
    internal enum PluginClassification
    {
        None = 0,
        Plugin = 1,
    }

    /// <summary>
    /// Handles the event raised when a plugin was loaded.
    /// </summary>
    public delegate void PluginLoadedEventHandler(object sender, PluginLoadedEventArgs e);
}
