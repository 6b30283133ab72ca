using System;
using System.IO;
using Ranorex.Core.Repository;

namespace Ranorex.Controls.Repository
{
    /// <summary>
    /// Provides data for the <see cref="Ranorex.Controls.Repository.AdapterViewModel.SelectionChanged"/> event
    /// </summary>
    public class SelectionChangedEventArgs:EventArgs
    {
        /// <summary>
        /// Creates a new instance of <see cref="SelectionChangedEventArgs"/> class
        /// </summary>
        public SelectionChangedEventArgs(string rxPath)
        {
            this.RxPath = rxPath;
        }
        /// <summary>
        /// The rxPath selection
        /// </summary>
        public string RxPath { get; set; }
    }
    /// <summary>
    /// Provides data for the <see cref="RepositoryManager.RepositoryChanged"/> event
    /// </summary>
    public class RepositoryChangedEventArgs:EventArgs
    {
        /// <summary>
        /// Creates a new instance of <see cref="RepositoryChangedEventArgs"/> class
        /// </summary>
        /// <param name="innerEventArgs">A <see cref="EventArgs"/> for inner processing this Instance can be null</param>
        /// <param name="repositoryChangeReason">Reason of repository change <see cref="RepositoryChangeReason"/></param>
        /// <param name="repoFileName">Repository File Name, that should be changed</param>
        /// <param name="doUpdate">Mark for processing update</param>
        /// <param name="updateUndo">Mark that about selection <see cref="System.Windows.Input.Key.Z"/> </param>
        /// <param name="requestMerge">Mark that the repository should be merged</param>
        /// <param name="mergeRepository">Data for merging the repository</param>
        public RepositoryChangedEventArgs(EventArgs innerEventArgs, RepositoryChangeReason repositoryChangeReason, string repoFileName, bool doUpdate, bool updateUndo, bool requestMerge = false, ElementRepository mergeRepository = null)
        {
            this.InnerEventArgs = innerEventArgs;
            this.RepositoryChangeReason = repositoryChangeReason;
            this.RepositoryFileName = repoFileName;
            this.DoUpdate = doUpdate;
            this.UpdateUndo = updateUndo;
            this.RequestMerge = requestMerge;
            this.MergeRepository = mergeRepository;
        }
        /// <summary>
        /// A <see cref="EventArgs"/> for inner processing
        /// </summary>
        public EventArgs InnerEventArgs { get; }
        /// <summary>
        /// Reason of repository change
        /// </summary>
        public RepositoryChangeReason RepositoryChangeReason { get; }
        /// <summary>
        /// Repository File Name, that should be changed
        /// </summary>
        public string RepositoryFileName { get; }
        /// <summary>
        /// Mark for processing update
        /// </summary>
        public bool DoUpdate { get; }
        /// <summary>
        /// Mark that about selection <see cref="System.Windows.Input.Key.Z"/>
        /// </summary>
        public bool UpdateUndo { get; }
        /// <summary>
        /// Mark that the repository should be merged
        /// </summary>
        public bool RequestMerge { get; }
        /// <summary>
        /// Data for merging the repository
        /// </summary>
        public ElementRepository MergeRepository { get; }
    }

    /// <summary>
    /// Provides data for the <see cref="RepositoryManager.SavingRepository"/> event
    /// </summary>
    public class SavingRepositoryEventArgs:EventArgs
    {
        /// <summary>
        /// Creates a new instance of <see cref="SavingRepositoryEventArgs"/> class
        /// </summary>
        public SavingRepositoryEventArgs(ElementRepository repositoryToSave, bool hasValidStream)
        {
            ShouldSave = false;
            HasValidStream = hasValidStream;
            RepositoryToSave = repositoryToSave;
        }

        /// <summary>
        /// Gets or sets a value whether the repository stream is valid or not
        /// </summary>
        public bool HasValidStream { get; private set; }
        /// <summary>
        /// Gets or sets a value whether the repository should be saved or not
        /// </summary>
        public bool ShouldSave { get; set; }
        /// <summary>
        /// Gets or sets the repository whose state should be saved
        /// </summary>
        public ElementRepository RepositoryToSave { get; set; }
    }
}
