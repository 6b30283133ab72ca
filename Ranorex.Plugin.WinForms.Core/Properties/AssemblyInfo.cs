using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Ranorex.DesktopPlugins.Tests")]
