using System;
using Ranorex.Common.Types;
using Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge;
using Ranorex.Tools.Utils.Input;

namespace Ranorex.Tools.Logic.Merging
{
	/// <summary>
	/// Merges three versions of a file, deferring unresolved conflicts to the user through a
	/// callback.
	/// </summary>
	interface IMergerLogic<T>
	{
		/// <summary>
		/// Performs the merge of the files based on the given input.
		/// </summary>
		/// <param name="input">Input containing all necessary information to perform the file merge.</param>
		/// <param name="userResolveCallback">Delegate for callback to user to resolve conflicts.</param>
		/// <param name="conflictCountEstimatedCallback">Callback triggered once a conflict was structurally identified.</param>
		/// <param name="fileTypeResolveCallback">Callback triggered once the filetype was determined.</param>
		MergeResult<T> MergeFiles(AppInput input, MergeConflictResolverDelegate<T> userResolveCallback, Action<int> conflictCountEstimatedCallback, Action<FileType> fileTypeResolveCallback);
	}
}
