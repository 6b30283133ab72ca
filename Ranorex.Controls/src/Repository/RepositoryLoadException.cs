using System;

namespace Ranorex.Controls.Repository
{
    /// <summary>
    /// Thrown when loading a repository is cancelled or refused (no file chosen, file missing,
    /// save prompt declined, merge question cancelled).
    /// </summary>
    public class RepositoryLoadException : Exception
    {
    }
}
