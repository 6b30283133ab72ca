using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Ranorex.Plugin.Mobile.Tests")]
