using System;
using ICSharpCode.SharpDevelop.SourceControl;

namespace ICSharpCode.GitAddIn
{
	/// <summary>
	/// Git as the source-control wizard offers it.
	/// </summary>
	public class GitInfo : ISourceControlInfo
	{
		public string Name {
			get { return "Git"; }
		}
		
		public string ShortName {
			get { return "git"; }
		}
		
		public Type SourceControlType {
			get { return typeof(GitSourceControl); }
		}
	}
}
