using System.Runtime.CompilerServices;

// The IDE add-in chains its own service registrations to the bootstrapper's setup.
[assembly: InternalsVisibleTo("Ranorex.Sharpdevelop")]
