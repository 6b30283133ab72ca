using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Ranorex.Integrations.Jira")]
[assembly: InternalsVisibleTo("Ranorex.Integrations.ADO")]
[assembly: InternalsVisibleTo("Ranorex.Integrations.TestRail.Core")]
[assembly: InternalsVisibleTo("Ranorex.Integrations.TestRail.Controls")]
[assembly: InternalsVisibleTo("Ranorex.Integrations.Jira.Tests")]
