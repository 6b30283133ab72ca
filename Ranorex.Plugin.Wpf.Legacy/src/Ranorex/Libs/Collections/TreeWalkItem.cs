/*
 * Builds a TreeWalkItem<TNode> from its four arguments, letting type inference supply TNode.
 */
namespace Ranorex.Libs.Collections
{
	#region TreeWalker
	
	internal static class TreeWalkItem
	{
		public static TreeWalkItem<TNode> Create<TNode>(TNode apparentParent, TNode parent, TNode current, int level) 
		{
			return new TreeWalkItem<TNode>(apparentParent, parent, current, level);
		}
	}
	
	#endregion
}
