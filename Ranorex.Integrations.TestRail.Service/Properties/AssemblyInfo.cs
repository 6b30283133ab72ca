using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Ranorex.Integrations.TestRail.Tests")]
