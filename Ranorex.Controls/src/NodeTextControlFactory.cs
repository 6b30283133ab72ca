using Aga.Controls.Tree;

namespace Ranorex.Controls
{
    /// <summary>
    /// Factory to create node text control
    /// </summary>
    class NodeTextControlFactory
    {
        /// <summary>
        /// Setups and Returns a editor for the nodeAdv node
        /// </summary>
        public static INodeTextBoxControl GetNodeControl(TreeNodeAdv nodeAdv)
        {
            return new NodeMultiLineTextControl();
        }
    }
}
