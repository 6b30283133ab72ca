using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Ranorex.Plugin.CefHost.Tests")]
