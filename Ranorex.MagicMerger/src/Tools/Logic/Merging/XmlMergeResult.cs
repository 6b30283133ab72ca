/*
 * Wraps a merged XML tree so it can be written to a temporary file, checked and then saved to the
 * output file. Merged picks the check by file type: test suites and repositories must load again
 * through their own loaders, and any other type passes as soon as saving succeeds. Failed builds a
 * result that holds only the exception. SaveTo renders the tree and writes it as text, and the
 * base class calls it for both the temporary copy and the final output.
 */
namespace Ranorex.Tools.Logic.Merging
{
	using System;
	using Ranorex.Common;
	using Ranorex.Common.Extensions;
	using Ranorex.Common.IO;
	using Ranorex.Common.Types;
	using Ranorex.Core.Repository;
	using Ranorex.Core.Testing;
	using Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge;
	using Ranorex.Libs.Xml;
	using Ranorex.Tools.Utils.Input;

	/// <summary>
	/// 	Result of an merging operation.
	/// 	It is important to <em>check</em> the merged results before writing to disk.
	/// 	There can happen inappropriate changes.
	/// </summary>
	internal class XmlMergeResult : MergeResult<XmlNode>
	{
		private XmlMergeResult(IFileSystemService fileSystem, AppInput input, Tree<XmlNode> resultTree, Func<AbsoluteFilePath, bool> validate)
			: base(fileSystem, input, resultTree, validate)
		{ }

		public static MergeResult<XmlNode> Merged(FileType fileType, IFileSystemService fileSystem, AppInput input, Tree<XmlNode> result)
		{
			// For example, FileType.Repository gives a result whose check loads the saved file
			// with ElementRepository.CreateFromFile, while any type not listed falls to Generic.
			switch (fileType)
			{
				case FileType.TestSuite:
					return MergedTestSuite(fileSystem, input, result);

				case FileType.Repository:
					return MergedRepository(fileSystem, input, result);

				default:
					return Generic(fileSystem, input, result);
			}
		}

		public static XmlMergeResult Failed(Exception exc)
		{
			// File system, input and tree are null here, so MergeError is the only member that
			// carries data, and the check always returns false.
			return new XmlMergeResult(null, null, null, _ => false)
			{
				MergeError = exc.ToOpt()
			};
		}

		#region Imp.

		protected override void SaveTo(AbsoluteFilePath path)
		{
			// The output format follows the tree's renderer: compact XML when
			// WithCompactXmlFormatting is set, otherwise multiline.
			string xml = this.resultTree.Render().ToXmlString(resultTree.Renderer.WithCompactXmlFormatting ? XmlFormattingMode.Compact : XmlFormattingMode.Multiline);
			fileSystem.File.WriteAllText(path, xml);
		}

		private static XmlMergeResult MergedTestSuite(IFileSystemService fileSsytem, AppInput input, Tree<XmlNode> resultTree)
		{
			// The file counts as valid when the loader returns an object; if the loader throws,
			// the exception leaves Validate after the temporary file is deleted.
			return new XmlMergeResult(fileSsytem, input, resultTree, p => TestSuite.CreateFromFile(p.Value) != null);
		}

		private static XmlMergeResult MergedRepository(IFileSystemService fileSystem, AppInput input, Tree<XmlNode> resultTree)
		{
			return new XmlMergeResult(fileSystem, input, resultTree, p => ElementRepository.CreateFromFile(p.Value) != null);
		}

		private static XmlMergeResult Generic(IFileSystemService fileSystem, AppInput input, Tree<XmlNode> resultTree)
		{
			// This check always returns true, so only a failing SaveTo can make validation fail.
			return new XmlMergeResult(fileSystem, input, resultTree, p => true);
		}
		#endregion
	}
}
