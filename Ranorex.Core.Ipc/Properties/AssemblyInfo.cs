using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Ranorex.Plugin.WinForms.Core")]
