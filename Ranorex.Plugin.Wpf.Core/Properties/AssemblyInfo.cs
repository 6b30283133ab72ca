using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Ranorex.Plugin.Wpf.Tests")]
[assembly: InternalsVisibleTo("Ranorex.Plugin.Cef")]
