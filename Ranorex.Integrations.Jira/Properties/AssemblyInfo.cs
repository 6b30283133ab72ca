using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Ranorex.Integrations.Jira.Tests")]
[assembly: InternalsVisibleTo("Ranorex.Sharpdevelop")]
