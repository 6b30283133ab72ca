/*
 * Describes the repository merge tool for rxrep files: configuration name rxrepomerge, the
 * RepositoryMergeTool.exe path inside the given directory, and a parameter template. It has the
 * same shape as the image tool, except that its template values embed command-line flags.
 */
using Ranorex.Common.Types;

namespace Ranorex.Libs.SourceControl.Logic.Integration.MergeTools
{
	using Ranorex.Common.Validation;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;

	internal sealed class RanorexRepoMergeTool : IMergeTool
	{
		public string ConfigName
		{
			get
			{
				return "rxrepomerge";
			}
		}

		public RanorexRepoMergeTool(AbsoluteDirPath exeLocation)
		{
			exeLocation.CheckNotNull();
			this.Path = exeLocation / FileName.FromString("RepositoryMergeTool.exe");
		}

		public AbsoluteFilePath Path
		{
			get;
			private set;
		}

		/// <summary>
		/// List of supported file extensions.
		/// </summary>
		public IEnumerable<string> SupportedExtensions
		{
			get
			{
				return new ReadOnlyCollection<string>(new List<string>
				{
				   "rxrep",
				});
			}
		}

		public IReadOnlyDictionary<string, string> ParamsTemplate
		{
			get
			{
				// Each value pairs a flag with the placeholder, so LeftFile maps to --ours and
				// RightFile to --theirs; force is a bare flag with no placeholder.
				return new ReadOnlyDictionary<string, string>(new Dictionary<string, string>
				{
                    {"BaseFile", "--base #PARAM_VALUE#"},
                    {"LeftFile", "--ours #PARAM_VALUE#"},
                    {"RightFile", "--theirs #PARAM_VALUE#"},
                    {"OutputFile", "--destination #PARAM_VALUE#"},
                    {"force", "--force"},
				});
			}
		}
	}
}
