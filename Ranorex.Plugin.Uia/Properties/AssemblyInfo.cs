using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Ranorex.Plugin.Wpf")]
[assembly: InternalsVisibleTo("Ranorex.Plugin.Wpf.Core")]
[assembly: InternalsVisibleTo("Ranorex.Plugin.WinForms")]
[assembly: InternalsVisibleTo("Ranorex.Plugin.WinForms.Core")]
