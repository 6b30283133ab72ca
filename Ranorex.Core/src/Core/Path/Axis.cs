namespace Ranorex.Core.Path
{
	/// <summary>
	/// RXPath navigation axis
	/// </summary>
	public enum Axis
	{
		/// <summary>
		/// Selects the node itself
		/// </summary>
		Self = 0, 
		/// <summary>
		/// Selects the parent of the node
		/// </summary>
		Parent = 1, 
		/// <summary>
		/// Selects the child nodes of the node
		/// </summary>
		Child = 2, // Selects the child nodes of the node
		/// <summary>
		/// Selects the descendants of the node
		/// </summary>
		Descendant = 3, // Selects the descendants of the node
		/// <summary>
		/// Selects the node itself and its descendants
		/// </summary>
		DescendantOrSelf = 4, // Selects the node itself and its descendants
		/// <summary>
		/// Selects the ancestors of the node
		/// </summary>
		Ancestor = 5, // Selects the ancestors of the node
		/// <summary>
		/// Selects the node itself and its ancestors
		/// </summary>
		AncestorOrSelf = 6, // Selects the node itself and its ancestors

		/// <summary>
		/// Selects the siblings after the node
		/// </summary>
		FollowingSibling = 7, // Selects the siblings after the node
		/// <summary>
		/// Selects the siblings before the node
		/// </summary>
		PrecedingSibling = 8, // Selects the siblings before the node
		/// <summary>Obsolete</summary>
		[System.Obsolete("Use DescendantOrSelf instead")]
		DESCENDANT_OR_SELF = 4,
		/// <summary>Obsolete</summary>
		[System.Obsolete("Use AncestorOrSelf instead")]
		ANCESTOR_OR_SELF = 6,
		/// <summary>Obsolete</summary>
		[System.Obsolete("Use FollowingSibling instead")]
		FOLLOWING_SIBLING = 7,
		/// <summary>Obsolete</summary>
		[System.Obsolete("Use PrecedingSibling instead")]
		PRECEDING_SIBLING = 8
	}
}
