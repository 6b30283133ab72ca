using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Ranorex.Plugin.WebDriver.Tests")]
