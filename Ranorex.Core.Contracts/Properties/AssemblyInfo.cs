using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Ranorex.Core.Ipc")]
[assembly: InternalsVisibleTo("Ranorex.Plugin.WinForms")]
[assembly: InternalsVisibleTo("Ranorex.DesktopPlugins.Tests")]
