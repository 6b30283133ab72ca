using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Ranorex.Controls")]
