using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Ranorex.Tools.LicenseService.Tests")]
