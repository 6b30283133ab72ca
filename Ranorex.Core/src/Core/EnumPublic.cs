namespace Ranorex.Core
{
	/// <summary>
	/// Specifies the behavior if a target is outside of its environment.
	/// </summary>
	public enum EnsureVisibleBehaviorType
	{
		/// <summary>
		/// Validates visibility for each children.
		/// </summary>
		Always=0,

		/// <summary>
		/// Validates visibility for the target only.
		/// </summary>
		TargetOnly=1,

		/// <summary>
		/// Skip visibility validation.
		/// </summary>
		Never=2,
	}

	/// <summary>
	/// Defines the search behavior for a <see cref="RxPath"/> while executing <see cref="Element.Find(RxPath)"/>.
	/// </summary>
	public enum FindRefineMode
	{
		/// <summary>
		/// Same as SearchHierchy mode, except that the search is performed with "search all" enabled
		/// for potential HTML documents in the path. This enables the refinement of <see cref="RxPath"/> 
		/// options to include invisible HTML elements.
		/// </summary>
		None,

		/// <summary>
		/// Search is restricted to actual children of the defined element. Everything else will be
		/// treated as a direct descendant. So the hierarchy of the path defines the search range.
		/// </summary>
		SearchHierarchy,

		/// <summary>
		/// Like <see cref="SearchHierarchy"/> mode; except, that when it encounters a path step, with
		/// the descendant aspect, it will search for further matches among the element's descendants.
		/// </summary>
		SearchAll,

		/// <summary>
		/// Same as <see cref="SearchAll"/>, but will continue when it encounters foreign children.
		/// Foreign children can be detected by the behavior of certain Ranorex extensions like 
		/// the Ranorex Java or HTML Driver.
		/// </summary>
		ContinueForeignChildren,
		
		/// <summary>
		/// Search for a given element based on the nearest available path, regardless of visibility, etc.
		/// </summary>
		SearchForElement,
	}

	/// <summary>
	/// Specifies how a path to an element is built.
	/// </summary>
	public enum PathBuildMode
	{
		/// <summary>
		/// Default build mode.
		/// </summary>
		Default = 0,

		/// <summary>
		/// Volatile build mode.
		/// </summary>
		Volatile = 1,

		/// <summary>
		/// Simple build mode.
		/// </summary>
		Simple = 2,

		/// <summary>
		/// Reducing build mode.
		/// </summary>
		Reduce = 3,

		/// <summary>
		/// Step cost reducing build mode.
		/// </summary>
		StepCostReduce = 4,

		/// <summary>
		/// Reducing build mode for references.
		/// </summary>
		ReduceForRef = 5,

		/// <summary>
		/// Extended step cost reducing build mode.
		/// </summary>
		ExtendedStepCostReduce = 6,
	}

	/// <summary>
	/// Result of a lookup by uid.
	/// </summary>
	public enum UidFindResult
	{
		/// <summary>
		/// The element was found.
		/// </summary>
		Found = 0,

		/// <summary>
		/// The element was not found.
		/// </summary>
		NotFound = 1,

		/// <summary>
		/// The lookup failed.
		/// </summary>
		Failed = 2,

		/// <summary>
		/// The lookup is not supported.
		/// </summary>
		NotSupported = 3,
	}
}
