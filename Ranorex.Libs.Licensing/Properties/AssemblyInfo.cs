using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Ranorex.Core")]
[assembly: InternalsVisibleTo("Ranorex.Controls")]
[assembly: InternalsVisibleTo("Ranorex.LicenseManager")]
[assembly: InternalsVisibleTo("Ranorex.Tools.LicenseService")]
