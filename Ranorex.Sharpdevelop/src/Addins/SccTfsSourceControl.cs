/*
 * Extends the TFS source control integration so that a directory counts as controlled when the
 * open solution carries SCC binding info that the TFS provider accepts. Otherwise the base class's
 * detection decides.
 */
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop;

namespace Ranorex.Addins
{
	using Ranorex.Common.Extensions;
	using Ranorex.Common.IO;
	using Ranorex.Common.Types;
	using Ranorex.Libs.SourceControl.Logic.Integration;
	using Ranorex.Libs.SourceControl.Logic.Integration.Tfs;
	
	sealed internal class SccTfsSourceControl : TfsSourceControl
	{
		public SccTfsSourceControl(IFileSystemService fileSystemSvc) : base (fileSystemSvc)
		{
		}
		
		public override  Ranorex.Common.Types.Opt<Ranorex.Libs.SourceControl.Logic.Integration.IRepository> IsUnderSourceControl(Ranorex.Common.Types.AbsoluteDirPath dir)
		{
			bool sourceControlled = false;
			
			var currentSolution = (Solution)ProjectService.OpenSolution;
			
			if (currentSolution != null) {
					var sccProvider = GetSccProvider();
					var projectInfo = SCCProviderUtil.GetProjectInfo(currentSolution);
					
					if (sccProvider.HasValue && projectInfo != null) {
						// The local path is overwritten with the solution directory before the
						// provider check, so any path stored in the bindings is not used.
						projectInfo.LocalPath = currentSolution.Directory;
						sourceControlled = sccProvider.Value.IsSourceControlled(projectInfo);
					}
			}
			
			// A positive result wraps the given directory in a new repository bound to this
			// instance.
			return (sourceControlled) ? (new Repository(dir, this)).ToOpt<IRepository>() : base.IsUnderSourceControl(dir);
		}

		private Ranorex.Common.Types.Opt<SCCProvider> GetSccProvider()
		{
		    // The provider comes back wrapped in an Opt, so the caller checks HasValue before
		    // using it.
		    return SCCProviderService.GetOrCreateSCCProvider(SCCProviderUtil.TfsProviderName);
		}
	}	
}
