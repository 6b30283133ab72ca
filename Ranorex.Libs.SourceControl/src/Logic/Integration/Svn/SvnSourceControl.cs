/*
 * Provides SVN support. A directory counts as under SVN when an upward traversal from it finds a
 * .svn subdirectory, and the matching directory is wrapped in a Repository that points back to
 * this instance. Merge tools are not supported: the check reports false, and registering,
 * unregistering or configuring throws InvalidOperationException, so those calls also fail through
 * a Repository obtained here.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using Ranorex.Common.Extensions;
using Ranorex.Common.IO;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Libs.SourceControl.Controls.Svn;
using Ranorex.Libs.SourceControl.Logic.Extensions;
using Ranorex.Libs.SourceControl.Logic.Integration.MergeTools;
using Ranorex.Libs.SourceControl.ViewModels.Svn;

namespace Ranorex.Libs.SourceControl.Logic.Integration.Svn
{
    /// <summary>
    /// Represents SVN support for Ranorex.
    /// </summary>
    internal class SvnSourceControl : ISourceControl
    {
        private readonly IFileSystemService fileSystemSvc;

        public virtual string Name
        {
            get { return "SVN"; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SvnSourceControl"/> class.
        /// </summary>
        public SvnSourceControl(IFileSystemService fileSystemSvc)
        {
            this.fileSystemSvc = fileSystemSvc.CheckNotNull();
        }
        
        public virtual UserControl CreateConfigurationControl()
        {
            return new SvnConfigurationControl(new SvnConfigurationVm());
        }

        public virtual bool IsMergeToolRegistered(IMergeTool mergeTool, IRepository repository)
        {
            // Returns false for every tool and repository, which matches the throwing registration
            // methods below.
            return false;
        }

        public virtual Opt<IRepository> IsUnderSourceControl(AbsoluteDirPath dir)
        {
            // The predicate holds for a directory that has at least one subdirectory matching the
            // .svn pattern.
            var checkPath = fileSystemSvc.Directory.TraverseFromCurDirUpwards(dir,
                d => fileSystemSvc.Directory.GetDirectories(d, new Pattern(".svn")).Any());
            return checkPath.HasValue ? new Repository(checkPath.Value, this).ToOpt<IRepository>() : Opt.From<IRepository>(null);
        }

		public virtual void RegisterMergeTool(IMergeTool mergeTool, IRepository repository)
		{
			throw new InvalidOperationException("This function is not currently supported for SVN.");
		}

		public virtual void UnregisterMergeTool(IMergeTool mergeTool, IRepository repository)
		{
			throw new InvalidOperationException("This function is not currently supported for SVN.");
		}

		/// <summary>
		/// Unlike the other members this one is not virtual, so a subclass cannot override it.
		/// </summary>
		public void ConfigureForThisRanorexVersion(IMergeTool mergeTool, IRepository repository)
		{
			throw new InvalidOperationException("This function is not currently supported for SVN.");
		}
	}
}
