namespace Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge
{
    /// <summary>
    /// Some predefined identity values for <see cref="ITreeMapper{T}.GetIdentity"/>.
    /// </summary>
    public static class NodeIdentity
    {
        /// <summary>
        /// Calculate node identity as a path of name and index of occurence of siblings with the same name.
        /// </summary>
        public static readonly string Derived = "y8o5lrzmtnjk";

        /// <summary>
        /// Calculate node identity as its name string, which must be unique among all its children.
        /// </summary>
        public static readonly string UniqueByName = "h5h997ykoz7g";
    }
}
