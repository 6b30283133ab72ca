using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Ranorex.DesktopPlugins.Tests")]
[assembly: InternalsVisibleTo("Ranorex.Plugin.Cef")]
