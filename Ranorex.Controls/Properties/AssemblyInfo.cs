using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Ranorex.Spy")]
[assembly: InternalsVisibleTo("Ranorex.InstrumentationWizard")]
[assembly: InternalsVisibleTo("Ranorex.Integrations.Jira")]
[assembly: InternalsVisibleTo("Ranorex.Sharpdevelop")]
[assembly: InternalsVisibleTo("Ranorex.Integrations.TestRail.Controls")]
[assembly: InternalsVisibleTo("Ranorex.TestSuiteRunner")]
[assembly: InternalsVisibleTo("Ranorex.Controls.Tests")]
[assembly: InternalsVisibleTo("Ranorex.Recorder")]
