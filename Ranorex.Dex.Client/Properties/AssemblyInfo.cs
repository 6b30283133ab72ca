using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Ranorex.Dex.Client.Tests")]
