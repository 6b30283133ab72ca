using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Ranorex.Plugin.ChromeWeb")]
