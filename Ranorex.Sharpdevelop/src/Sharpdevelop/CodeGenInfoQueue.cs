using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ICSharpCode.SharpDevelop;

namespace Ranorex.Sharpdevelop
{
    /// <summary>
    /// Thread-safe queue of pending CodeGenInfo items, held in three lists served in priority
    /// order: repositories first, then recordings that are open in the workbench or forced, then
    /// closed recordings. Every access to the lists takes synchRoot. HasItemsEvent is set while
    /// items remain after Enqueue and reset when Dequeue empties the queue or Clear runs, so a
    /// consumer can wait on it. Enqueueing an item equal to one already queued moves it to the end,
    /// and the old entry's ReferencedRepoInfo is carried over.
    /// </summary>
    public sealed class CodeGenInfoQueue
    {
        readonly object synchRoot = new object();

        readonly LinkedList<CodeGenInfo> repoItems =
            new LinkedList<CodeGenInfo>();

        readonly LinkedList<CodeGenInfo> openOrForceRecItems =
            new LinkedList<CodeGenInfo>();

        readonly LinkedList<CodeGenInfo> closedRecItems =
            new LinkedList<CodeGenInfo>();

        /// <summary>
        /// Starts unsignalled and is updated only while synchRoot is held.
        /// </summary>
        public ManualResetEventSlim HasItemsEvent { get; } = new ManualResetEventSlim(false);

        public int RepoAndOpenOrForceRecCount
        {
            get
            {
                lock(synchRoot)
                    return repoItems.Count + openOrForceRecItems.Count;
            }
        }

        public int TotalCount
        {
            get
            {
                lock(synchRoot)
                    return repoItems.Count + openOrForceRecItems.Count + closedRecItems.Count;
            }
        }

        /// <summary>
        /// Takes the head of the first non-empty list in priority order; returns null when all
        /// three are empty.
        /// </summary>
        public CodeGenInfo Dequeue()
        {
            CodeGenInfo info = null;
            lock(synchRoot) {
                info = Dequeue(repoItems);
                if (info == null)
                    info = Dequeue(openOrForceRecItems);
                if (info == null)
                    info = Dequeue(closedRecItems);

                // TotalCount takes the same lock again, which Monitor allows on the same thread.
                if (TotalCount == 0)
                    HasItemsEvent.Reset();
            }
            return info;
        }

        static CodeGenInfo Dequeue(LinkedList<CodeGenInfo> list)
        {
            CodeGenInfo info = null;
            // Returns null for an empty list and otherwise removes and returns the first node.
            var firstNode = list.First;
            if (firstNode != null) {
                info = firstNode.Value;
                list.RemoveFirst();
            }
            return info;
        }

        static void RemoveExistingInfo(CodeGenInfo info,
                                       LinkedList<CodeGenInfo> infoList)
        {
            // Find and Remove use CodeGenInfo.Equals (same FpiIdGuid and project), so a re-queued
            // item replaces its older entry. The older entry's ReferencedRepoInfo is kept only if
            // the new item has none.
            var node = infoList.Find(info);
            if(node != null && info.ReferencedRepoInfo == null)
                info.ReferencedRepoInfo = node.Value.ReferencedRepoInfo;

            infoList.Remove(info);
        }

        public void Enqueue(CodeGenInfo info,
                            bool forceCodeGen,
                            bool genCodeForClosedRecordings)
        {
            // Null is ignored, and items that are neither repository nor recorder infos are not
            // queued.
            if (info == null)
                return;

            lock(synchRoot) {
                if (info is RepositoryCodeGenInfo)
                    Enqueue(repoItems, info);

                else if (info is RecorderCodeGenInfo) {
                    // The recording is removed from both recording lists first, so it sits in at
                    // most one list. If it is neither forced nor open and
                    // genCodeForClosedRecordings is false, it ends up dropped.
                    RemoveExistingInfo(info, closedRecItems);
                    RemoveExistingInfo(info, openOrForceRecItems);

                    if (forceCodeGen ||
                        FileService.IsOpened(info.PrimaryFileName))
                        Enqueue(openOrForceRecItems, info);
                    else if (genCodeForClosedRecordings)
                        Enqueue(closedRecItems, info);
                }


                // Signals consumers whenever anything is queued, including items that were already
                // present before this call.
                if (TotalCount > 0)
                    HasItemsEvent.Set();
                else
                    HasItemsEvent.Reset();
            }
        }

        static void Enqueue(LinkedList<CodeGenInfo> list, CodeGenInfo info)
        {
            RemoveExistingInfo(info, list);

            var repoInfo = info as RepositoryCodeGenInfo;
            if (repoInfo != null){
                // Because equal items were removed first, this matches only a different repository
                // info whose file path is the same when compared case-insensitively, and links the
                // new info to it.
                var existingRepoInfo = list.OfType<RepositoryCodeGenInfo>().FirstOrDefault(
                    ri => ri.PrimaryFileName.Equals(info.PrimaryFileName, StringComparison.OrdinalIgnoreCase));
                if(existingRepoInfo != null)
                    repoInfo.ReferencedRepoInfo = existingRepoInfo;
            }

            list.AddLast(info);
        }

        internal void Clear()
        {
            lock(synchRoot) {
                // Resets the event together with emptying the lists, under the same lock, so
                // waiting consumers cannot see a signalled but empty queue.
                HasItemsEvent.Reset();
                repoItems.Clear();
                openOrForceRecItems.Clear();
                closedRecItems.Clear();
            }
        }

    }
}
