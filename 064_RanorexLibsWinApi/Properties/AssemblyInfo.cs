using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Ranorex.Core")]
[assembly: InternalsVisibleTo("Ranorex.Controls")]
[assembly: InternalsVisibleTo("Ranorex.Libs.Util")]
[assembly: InternalsVisibleTo("Ranorex.Plugin.Win32")]
[assembly: InternalsVisibleTo("Ranorex.Plugin.Uia")]
[assembly: InternalsVisibleTo("Ranorex.Plugin.Delphi")]
[assembly: InternalsVisibleTo("Ranorex.DelphiInjector")]
[assembly: InternalsVisibleTo("Ranorex.Plugin.WinForms")]
[assembly: InternalsVisibleTo("Ranorex.Plugin.WinForms.Core")]
[assembly: InternalsVisibleTo("Ranorex.Plugin.Cef")]
[assembly: InternalsVisibleTo("Ranorex.Plugin.CefHost")]
[assembly: InternalsVisibleTo("Ranorex.Plugin.Wpf.Core.Automation")]
