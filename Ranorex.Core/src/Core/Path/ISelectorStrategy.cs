using System.Collections.Generic;

namespace Ranorex.Core.Path
{
	/// <summary>
	/// Strategy pattern for selector instances
	/// </summary>
	public interface ISelectorStrategy
	{
		/// <summary>Builds a relative RxPath to the specified element.
		/// The RxPath is relative to the specified relative parent.
		/// If relativeParent is null the path will be absolute.
		/// When mode is set to PathBuildMode.fineGrained, a path for a given element will
		/// be created so, that it can be used with the search algorithms used
		/// by RanoreXPath.
		/// When the mode is set to PathBuildMode.robust, a path, which is
		/// resistant to changes in the element attributes, will be created. The path will
		/// be shorter and makes generalizations.</summary>
		RxPath BuildElementPath(Element relativeParent, Element element, PathBuildMode mode);

		/// <summary>
		/// Builds the element path.
		/// </summary>
		/// <param name="relativeParent">The relative parent.</param>
		/// <param name="element">The element.</param>
		/// <param name="mode">The mode.</param>
		/// <param name="forceRobustPath">if set to <c>true</c> [force robust path].</param>
		/// <returns></returns>
		RxPath BuildElementPath(Element relativeParent, Element element, PathBuildMode mode, bool forceRobustPath);

		/// <summary>
		/// Get the rxpath tokens for the given queryPath.
		/// </summary>
		/// <param name="queryPath"></param>
		/// <param name="syntaxOk"></param>
		/// <param name="errorMessage"></param>
		/// <param name="errorPosition"></param>
		/// <returns></returns>
		IList<RxPathToken> GetRxPathTokens(string queryPath, out bool syntaxOk, out string errorMessage, out int errorPosition);
	}
}
