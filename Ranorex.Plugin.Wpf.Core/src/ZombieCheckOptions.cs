namespace Ranorex.Plugin
{
    /// <summary>
    /// [S] Denotes how strict dead elements should be checked.
    /// </summary>
    internal enum ZombieCheckOptions
    {
        /// <summary>
        /// Consider death statically set only.
        /// </summary>
        Default,
        /// <summary>
        /// Consider death statically set and dynamic validity.
        /// </summary>
        IgnoreErrors,
        /// <summary>
        /// Consider death statically set and dynamic validity.
        /// 
        /// Throw an exception when tested while dynamic validity is unable to complete.
        /// </summary>
        ThrowJustDiedException
    }
}
