namespace Ranorex.Core.Utils.Domain
{
    /// <summary>
    /// Specifies the size mode of a form window
    /// </summary>
    internal enum Sizemode
    {
        /// <summary>
        /// Specifies that a form window should be opened in maximized state
        /// </summary>
        Maximized,
        /// <summary>
        /// Specifies that a form window should be opened in normal (i.e. not maximized) state
        /// </summary>
        Normal,
    }
}
