using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Ranorex.InstrumentationWizard.Tests")]
