using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Ranorex.ParallelRunner.Tests")]
