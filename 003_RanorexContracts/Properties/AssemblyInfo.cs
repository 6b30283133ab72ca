using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Ranorex.Core")]
[assembly: InternalsVisibleTo("Ranorex.Controls")]
[assembly: InternalsVisibleTo("Ranorex.Sharpdevelop")]
[assembly: InternalsVisibleTo("Ranorex.Integrations.Services")]
[assembly: InternalsVisibleTo("Ranorex.Integrations.Jira")]
[assembly: InternalsVisibleTo("Ranorex.Integrations.Jira.Tests")]
[assembly: InternalsVisibleTo("Ranorex.Integrations.ADO")]
[assembly: InternalsVisibleTo("Ranorex.Integrations.TestRail.Core")]
[assembly: InternalsVisibleTo("Ranorex.Integrations.TestRail.Controls")]
[assembly: InternalsVisibleTo("Ranorex.Integrations.TestRail.Service")]
[assembly: InternalsVisibleTo("Ranorex.AgentExecutor")]
