namespace Ranorex.Libs.SourceControl.Logic.Integration
{
    using Ranorex.Common.Types;
    using Ranorex.Common.Validation;
    using Ranorex.Libs.SourceControl.Logic.Integration.MergeTools;
    using System.Collections.Generic;

    /// <summary>
    /// A source repository, either in a directory (Git) and/or on a server (SVN).
    /// </summary>
    internal sealed class Repository : IRepository
    {
        /// <summary>
        /// Initializes a new instance of the Repository class.
        /// </summary>
        /// <param name="localPath">Local path to the repo.</param>
        /// <param name="sourceControl">The SourceControl that delivered this repo.</param>
        public Repository(AbsoluteDirPath localPath, ISourceControl sourceControl)
        {
            // Both arguments are required, and the checks reject null at construction.
            this.LocalPath = localPath.CheckNotNull();
            this.SourceControl = sourceControl.CheckNotNull();
        }

        /// <summary>
        /// Path of the repository in the local file system.
        /// </summary>
        public AbsoluteDirPath LocalPath
        {
            get;
            private set;
        }

        public ISourceControl SourceControl
        {
            get;
            private set;
        }

		public bool IsMergeToolRegistered(IMergeTool mergeTool)
		{
			// Registration is handled by the owning source control, and the SVN and TFS ones throw
			// for register, unregister and configure.
			return this.SourceControl.IsMergeToolRegistered(mergeTool, this);
		}

	    public void UnregisterMergeTool(IMergeTool mergeTool)
		{
			this.SourceControl.UnregisterMergeTool(mergeTool, this);
		}

		public void RegisterMergeTool(IMergeTool mergeTool)
		{
			this.SourceControl.RegisterMergeTool(mergeTool, this);
		}

	    public void ConfigureForThisRanorexVersion(IEnumerable<IMergeTool> mergeTools)
	    {
		    // Each tool is configured in turn, so an exception from one tool stops the remaining
		    // tools.
		    foreach (var mergeTool in mergeTools)
			    this.SourceControl.ConfigureForThisRanorexVersion(mergeTool, this);
	    }
	}
}
