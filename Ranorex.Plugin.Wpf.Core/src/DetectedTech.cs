namespace Ranorex.Plugin
{
    /// <summary>
    /// [S] Denotes the detected WPF technology.
    /// </summary>
    internal enum DetectedTech
    {
        /// <summary>
        /// WPF on .NET Framework.
        /// </summary>
        WpfNetFramework,
        /// <summary>
        /// WPF on .NET Core.
        /// </summary>
        WpfCore
    }
}
