namespace Ranorex.Tools.Logic.Merging
{
	using System;
	using Ranorex.Common;
	using Ranorex.Common.IO;
	using Ranorex.Common.Types;
	using Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge;
	using Ranorex.Libs.Xml;
	using Ranorex.Tools.Utils.Input;
	using Ranorex.Tools.ViewModels.Implementations.Runtime;

	internal abstract class MergeResult<T>
	{
		/// <summary>
		/// 	Result of the merge operation
		/// </summary>
		protected readonly Tree<T> resultTree;

		protected readonly IFileSystemService fileSystem;
		protected readonly AppInput input;

		private readonly Func<AbsoluteFilePath, bool> validate;


		public Opt<Exception> MergeError { get; protected set; }
		protected abstract void SaveTo(AbsoluteFilePath path);

		protected MergeResult(
			IFileSystemService fileSystem,
			AppInput input,
			Tree<T> resultTree,
			Func<AbsoluteFilePath, bool> validate)
		{
			this.fileSystem = fileSystem;
			this.resultTree = resultTree;
			this.validate = validate;
			this.input = input;
		}

		/// <summary>
		/// Reloading the result file is expensive. 
		/// We can do that once to determine whether parsing at all
		/// (save + validate (load + reject the rest of the world)) should fail or always succeed.
		/// </summary>
		public bool Validate()
		{
			// A GUID file name keeps concurrent validations from sharing a temporary file.
			var temp = fileSystem.TempPath / FileName.FromString(Guid.NewGuid().ToString());
			try
			{
				// The result is written and reloaded exactly as saving would do, so a file the
				// loader rejects is caught before the output is touched.
				this.SaveTo(temp);
				return validate(temp);
			}
			finally
			{
				// Cleanup errors are swallowed so they cannot hide the validation outcome or its
				// exception.
				try { fileSystem.DeleteFileIfExists(temp); }
				catch { }
			}
		}

		/// <summary>
		/// Writes straight to the output file without validating; callers decide whether Validate
		/// runs first.
		/// </summary>
		public void Save()
		{
			this.SaveTo(this.input.OutputFile);
		}
	}
}
