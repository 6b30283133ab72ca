namespace Ranorex.Core.Path
{
	/// <summary>
	/// Type of the initial input set used for RxPath lookup
	/// </summary>
	public enum InitialSet
	{
		/// <summary>
		/// Initialize input set with given element only
		/// </summary>
		Local, 
		/// <summary>
		/// Initialize input set with the top level element
		/// </summary>
		Root,
		/// <summary>Obsolete</summary>
		[System.Obsolete("Use Root instead")]
		INITIALSET_ROOT = 1, // Initialize input set with the top-level element
        /// <summary>Obsolete</summary>
        [System.Obsolete("Use Local instead")]
		INITIALSET_LOCAL = 0
	}
}
