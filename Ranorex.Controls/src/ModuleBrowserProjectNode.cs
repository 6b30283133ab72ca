/*
 * Models a project node in the module browser tree: its display text plus the caller's id, stored
 * in the inherited RefId.
 */
using Ranorex.Core;

namespace Ranorex.Controls
{
    /// <summary>
    /// project node
    /// </summary>
    public class ModuleBrowserProjectNode : ModuleBrowserNode
    {
        /// <summary>
        /// constructor
        /// </summary>
        public ModuleBrowserProjectNode( string text, CaseInsensitiveString refId ) : base(text)
        {
            // The base constructor only takes the text, so the id is assigned here.
            RefId = refId;
        }
    }
}
