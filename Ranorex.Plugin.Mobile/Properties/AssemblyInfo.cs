using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Ranorex.Controls")]
[assembly: InternalsVisibleTo("Ranorex.Plugin.Mobile.Tests")]
