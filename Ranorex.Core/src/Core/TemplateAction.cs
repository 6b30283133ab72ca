namespace Ranorex.Core
{
    /// <summary>
    /// Describes the various types of template actions
    /// </summary>
    internal enum TemplateAction
    {
        /// <summary>
        /// Template action not set
        /// </summary>
        None = 0,

        /// <summary>
        /// Simple field (between separators)
        /// </summary>
        Field = 1,

        /// <summary>
        /// Start of a foreach loop.
        /// </summary>
        EnterContext = 2,

        /// <summary>
        /// End of a foreach loop.
        /// </summary>
        LeaveContext = 3,

        /// <summary>
        /// Start of a if/else structure.
        /// </summary>
        Conditional = 4,
    }
}
