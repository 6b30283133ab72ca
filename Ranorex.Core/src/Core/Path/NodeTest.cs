namespace Ranorex.Core.Path
{
	/// <summary>
	/// Element's test class for path/XPath
	/// </summary>
	public enum NodeTest
	{
		/// <summary>
		/// Match any element which as its name equal to the given name
		/// </summary>
		Name,			// Match any element with the given name
		/// <summary>
		/// Match any element
		/// </summary>
		NameAll,  		// Match any element
		/// <summary>
		/// Check for a specific element type Node
		/// </summary>
		TypeNode,		// Check for type Node
		/// <summary>Check for a specific element type Text</summary>
		TypeText,		// Check for type Text
		/// <summary>Obsolete</summary>
		[System.Obsolete("Use Name instead")]
		NODETEST_NAME = 0,
		/// <summary>Obsolete</summary>
		[System.Obsolete("Use TypeText instead")]
		NODETEST_TYPE_TEXT = 3,
		[System.Obsolete("Use TypeNode instead")]
        /// <summary>Obsolete</summary>
        NODETEST_TYPE_NODE = 2,
        /// <summary>Obsolete</summary>
        [System.Obsolete("Use NameAll instead")]
		NODETEST_NAME_ALL = 1,
		/// <summary>Obsolete</summary>
		[System.Obsolete("No longer in use")]
		NODETEST_NAME_OPTIONAL = 100,
		/// <summary>Obsolete</summary>
		[System.Obsolete("No longer in use")]
		NODETEST_NAME_ALL_OPTIONAL = 101
	}
}
