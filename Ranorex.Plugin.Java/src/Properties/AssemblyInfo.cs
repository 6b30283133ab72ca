using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Ranorex.Plugin.Java.Tests")]
[assembly: InternalsVisibleTo("Ranorex.Plugin.Cef")]
