using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Ranorex.Integrations.ADO.Tests")]
[assembly: InternalsVisibleTo("Ranorex.Sharpdevelop")]
