namespace Ranorex.Controls
{
    /// <summary>
    /// node which is used for RanorexRepoActionRepositoryNode
    /// </summary>
    public class ModuleBrowserPropertyNode : ModuleBrowserNode
    {
        /// <summary>
        /// constructor
        /// </summary>
        public ModuleBrowserPropertyNode( string text ) : base(text)
        {
            RefId = (Ranorex.Core.CaseInsensitiveString)System.Guid.Empty.ToString();
        }

        /// <summary>
        /// Code reference line of the property-
        /// </summary>
        public int CodeLinePos { get; set; }
    }
}
