using System.Collections.Generic;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;

namespace Ranorex.Libs.SourceControl.Logic.Integration
{
    /// <summary>
    /// Source Control integration layer.
    /// </summary>
	internal sealed class SourceControlIntegration : ISourceControlIntegration
	{
        private readonly IEnumerable<ISourceControl> sourceControls;

        /// <summary>
        /// Initializes a new instance of the <see cref="SourceControlIntegration"/> class.
        /// </summary>
        /// <param name="sourceControls">The source control implementations to be supported.</param>
        public SourceControlIntegration(IEnumerable<ISourceControl> sourceControls)
        {
            // At least one source control is required, and the list must not be empty.
            this.sourceControls = sourceControls.CheckNotNull().CheckNotEmpty();
        }

		public Opt<IRepository> GetSourceControlForDir(AbsoluteDirPath dir)
		{
            dir.CheckNotNull();
            // The first implementation that recognises the folder wins, so the order of the list
            // decides between nested SVN and TFS folders.
            foreach (var scCheck in this.sourceControls)
            {
                var checkRepo = scCheck.IsUnderSourceControl(dir);
                if (checkRepo.HasValue)
                {
                    return checkRepo;
                }
            }

            // No source control recognised the folder, so an empty option is returned.
            return Opt.From<IRepository>(null);
		}
	}
}
