using System;
using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex.Controls.Repository
{
    /// <summary>
    /// Repository entries on the clipboard or in a drag: a filtered copy of their repository,
    /// the ids of the selected entries and the map from those ids to the ids of their copies.
    /// </summary>
    public class RepoClipboardObject
    {
        public RepoClipboardObject(Guid originalRepoId, Guid originalRootId, ElementRepository repository,
            List<Guid> selectedDragEntryIdList, IDictionary<Guid, Guid> copiedEntryIdMap, Configuration configuration)
        {
            OriginalRepoId = originalRepoId;
            OriginalRootId = originalRootId;
            Repository = repository;
            SelectedDragEntryIdList = selectedDragEntryIdList;
            CopiedEntryIdMap = copiedEntryIdMap;
            ConfigurationContentHash = configuration?.GetContentHash();
        }

        public Guid OriginalRepoId { get; }

        public Guid OriginalRootId { get; }

        public ElementRepository Repository { get; }

        public List<Guid> SelectedDragEntryIdList { get; }

        public IDictionary<Guid, Guid> CopiedEntryIdMap { get; }

        /// <summary>
        /// Hash of the configuration the entries were copied under.
        /// </summary>
        public byte[] ConfigurationContentHash { get; }

        /// <summary>
        /// Set when the object was dragged within the program.
        /// </summary>
        public bool IsDropped { get; set; }
    }
}
