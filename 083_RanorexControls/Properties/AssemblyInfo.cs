using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Ranorex.Spy")]
[assembly: InternalsVisibleTo("Ranorex.Integrations.Jira")]
[assembly: InternalsVisibleTo("Ranorex.Sharpdevelop")]
[assembly: InternalsVisibleTo("Ranorex.Controls.Tests")]
