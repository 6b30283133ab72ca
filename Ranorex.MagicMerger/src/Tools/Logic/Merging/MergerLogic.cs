namespace Ranorex.Tools.Logic.Merging
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Ranorex.Common;
	using Ranorex.Common.IO;
	using Ranorex.Common.Types;
	using Ranorex.Common.Validation;
	using Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge;
	using Ranorex.Tools.Utils.Input;

	internal abstract class MergerLogic<T> : IMergerLogic<T>
	{
		protected readonly IFileSystemService fileSystem;

		/// <summary>
		/// 	Facade for all mergers.
		/// </summary>
		protected MergerLogic(IFileSystemService fileService)
		{
			// Rejects a null file service at construction so later merges never meet it.
			fileService.CheckNotNull("fileService");

			this.fileSystem = fileService;
		}


		/// <summary>
		/// 	Merges three files.
		/// </summary>
		/// <param name="userResolveCallback">
		/// 	Called whenever a conflict is discovered. The Caller must determine the
		/// 	resolution.
		/// </param>
		/// <param name="conflictCountEstimatedCallback">
		/// 	Conflict counter callback. The number of conflicts can be gathered, once the
		/// 	strategy reached finishing the analysis phase.
		/// </param>
		public abstract MergeResult<T> MergeFiles(
			AppInput input,
			MergeConflictResolverDelegate<T> userResolveCallback,
			Action<int> conflictCountEstimatedCallback,
			Action<FileType> fileTypeResolveCallback
		);

		/// <summary>
		/// 	Converts a file to an merger-input structure, which is then consumed by <see cref="CreateDiff"/>.
		/// </summary>
		protected abstract MergerInput<T> GetMergerInputFromFiles(
			AbsoluteFilePath baseFile,
			AbsoluteFilePath leftFile,
			AbsoluteFilePath rightFile);

		/// <summary>
		/// 	Creates a diff between the merger's base-file and the left or right input file.
		/// </summary>
		protected virtual IList<DiffItem<T>> CreateDiff(MergerInput<T> mergerInput, DiffMode diffMode = DiffMode.Left)
		{
			mergerInput.CheckNotNull("mergerInput");

			// This is exactly what the algorithms takes for source and dest
			Tree<T> nextTree = diffMode == DiffMode.Left ? mergerInput.LeftTree : mergerInput.RightTree;

			return TreeDiff<T>.Diff(mergerInput.BaseTree, nextTree);
		}

		protected virtual Tree<T> ApplyChanges(Tree<T> targetTree, IEnumerable<DiffItem<T>> diffItems, MergeConflictResolverDelegate<T> resolverDelegate)
		{
			targetTree.CheckNotNull("targetTree");
			diffItems.CheckNotNull("diffItems");

			// The items are copied into a list first, so a lazy sequence is enumerated only once
			// and later changes to the caller's collection do not affect the apply.
			return TreeDiff<T>.Apply(targetTree, diffItems.ToList(), resolverDelegate, false);
		}
	}
}
