/*
 * Provides TFS support in the same way as the SVN class. An upward traversal from the given
 * directory looks for a $tf subdirectory, and the matching directory becomes a Repository bound to
 * this instance. Merge-tool registration is always reported as absent, and every attempt to
 * register, unregister or configure a tool throws InvalidOperationException.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using Ranorex.Common.Extensions;
using Ranorex.Common.IO;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Libs.SourceControl.Controls.Tfs;
using Ranorex.Libs.SourceControl.Logic.Extensions;
using Ranorex.Libs.SourceControl.Logic.Integration.MergeTools;
using Ranorex.Libs.SourceControl.ViewModels.Tfs;

namespace Ranorex.Libs.SourceControl.Logic.Integration.Tfs
{
    internal class TfsSourceControl : ISourceControl
    {
        private readonly IFileSystemService fileSystemSvc;

        public virtual string Name
        {
            get { return "TFS"; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TfsSourceControl"/> class.
        /// </summary>
        public TfsSourceControl(IFileSystemService fileSystemSvc)
        {
            this.fileSystemSvc = fileSystemSvc.CheckNotNull();
        }
        
        public virtual UserControl CreateConfigurationControl()
        {
            // A new view model and control are created on every call, and nothing is cached
            // between calls.
            return new TfsConfigurationControl(new TfsConfigurationVm());
        }

        public virtual bool IsMergeToolRegistered(IMergeTool mergeTool, IRepository repository)
        {
            return false;
        }

        public virtual Opt<IRepository> IsUnderSourceControl(AbsoluteDirPath dir)
        {
            var checkPath = fileSystemSvc.Directory.TraverseFromCurDirUpwards(dir,
                d => fileSystemSvc.Directory.GetDirectories(d, new Pattern("$tf")).Any());
            // Without a match the result is an empty Opt rather than null, which lets
            // SourceControlIntegration move on to the next source control.
            return checkPath.HasValue ? new Repository(checkPath.Value, this).ToOpt<IRepository>() : Opt.From<IRepository>(null);
        }

		public virtual void RegisterMergeTool(IMergeTool mergeTool, IRepository repository)
		{
			throw new InvalidOperationException("This function is not currently supported for TFS.");
		}

		public virtual void UnregisterMergeTool(IMergeTool mergeTool, IRepository repository)
		{
			throw new InvalidOperationException("This function is not currently supported for TFS.");
		}

		/// <summary>
		/// This method is not virtual, so subclasses cannot replace this exception.
		/// </summary>
		public void ConfigureForThisRanorexVersion(IMergeTool mergeTool, IRepository repository)
		{
			throw new InvalidOperationException("This function is not currently supported for TFS.");
		}
	}
}
