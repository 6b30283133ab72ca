using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Ranorex.Plugin.Uia")]
[assembly: InternalsVisibleTo("Ranorex.Plugin.WinForms")]
[assembly: InternalsVisibleTo("Ranorex.Plugin.WinForms.Core")]
[assembly: InternalsVisibleTo("Ranorex.Plugin.RawText")]
[assembly: InternalsVisibleTo("Ranorex.Plugin.Delphi")]
[assembly: InternalsVisibleTo("Ranorex.Plugin.Web")]
[assembly: InternalsVisibleTo("Ranorex.Plugin.FirefoxWeb")]
[assembly: InternalsVisibleTo("Ranorex.Plugin.ChromeWeb")]
[assembly: InternalsVisibleTo("Ranorex.Plugin.Cef")]
