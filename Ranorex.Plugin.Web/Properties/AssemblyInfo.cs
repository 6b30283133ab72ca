using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Ranorex.Plugin.FirefoxWeb")]
[assembly: InternalsVisibleTo("Ranorex.Plugin.ChromeWeb")]
[assembly: InternalsVisibleTo("Ranorex.Plugin.Cef")]
[assembly: InternalsVisibleTo("Ranorex.Plugin.WebDriver")]
