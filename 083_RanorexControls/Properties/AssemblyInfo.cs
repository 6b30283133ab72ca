using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Ranorex.Spy")]
