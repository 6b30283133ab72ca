namespace Ranorex.Core.Validation
{
    /// <summary>
    /// The message level validation
    /// </summary>
    public enum MessageLevel
    {
        /// <summary>
        /// The level is unknown
        /// </summary>
        Unknown,

        /// <summary>
        /// Error level
        /// </summary>
        Error,

        /// <summary>
        /// Warning level
        /// </summary>
        Warning
    }
}
