namespace Ranorex.Controls
{
    /// <summary>
    /// folder node
    /// </summary>
    public class ModuleBrowserFolderNode : ModuleBrowserNode, IModuleBrowserNodeWithName
    {
        /// <summary>
        /// constructor
        /// </summary>
        public ModuleBrowserFolderNode( string text ) : base(text)
        {
        }

        /// <summary>
        /// Name of the folder, maps to the node text
        /// </summary>
        public string Name { get { return Text; } set { Text = value; } }
    }
}
