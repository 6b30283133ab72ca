using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("GFilesCheck.Tests")]
