/*
 * Keeps up to two coalesced watchers, one for a local settings file and an optional one for a
 * solution settings file, and sends changes from both to one callback. SetFiles creates each
 * watcher on first use and afterwards only points it at a new file. Enable, Disable and Dispose
 * act only on the watchers that exist, so calling them before SetFiles does nothing.
 */
using System;
using Ranorex.Common.IO;
using Ranorex.Common.Types;
using static Ranorex.Common.Types.OptCombinators;

namespace Ranorex.Core
{
    internal sealed class SettingsFilesWatcher : ISettingsFilesWatcher, IDisposable
    {
        private readonly Action onChange;
        private readonly Action<string, Exception> onError;
        /// <summary>
        /// Used only for the existence checks in SetFiles; the watchers themselves observe the real
        /// file system.
        /// </summary>
        internal IFileSystemService fileSystem = new FileSystemService();
        private Opt<CoalescedFileWatcher> localFileWatcher = Opt<CoalescedFileWatcher>.None;
        private Opt<CoalescedFileWatcher> solutionFileWatcher = Opt<CoalescedFileWatcher>.None;

        public SettingsFilesWatcher(Action onChange, Action<string, Exception> onError)
        {
            this.onChange = onChange;
            this.onError = onError;
        }

        public void Disable()
        {
            Disable(localFileWatcher);
            Disable(solutionFileWatcher);
        }

        public void Dispose()
        {
            Dispose(localFileWatcher);
            Dispose(solutionFileWatcher);
        }

        public void Enable()
        {
            Enable(localFileWatcher);
            Enable(solutionFileWatcher);
        }

        public void SetFiles(string localFile, Opt<AbsoluteFilePath> solutionFile)
        {
            SetFiles(AbsoluteFilePath.FromString(localFile), solutionFile);
        }

        public void SetFiles(AbsoluteFilePath localFile, Opt<AbsoluteFilePath> solutionFile)
        {
            try
            {
                // If any required file is missing, nothing changes, and existing watchers keep
                // their current file and enabled state.
                if (!fileSystem.File.Exists(localFile) || (solutionFile.HasValue && !fileSystem.File.Exists(solutionFile.Value)))
                {
                    return;
                }

                localFileWatcher = localFileWatcher.OrElse(() => Opt.From(CoalescedFileWatcher.Create(localFile, onChange)));
                localFileWatcher.Map(w => w.SetFile(localFile));

                if (solutionFile.HasValue)
                {
                    solutionFileWatcher = solutionFileWatcher.OrElse(() => Opt.From(CoalescedFileWatcher.Create(localFile, onChange)));
                    solutionFileWatcher.Map(w => w.SetFile(solutionFile.Value));
                }
                else
                {
                    // A watcher left from an earlier solution is only disabled, not disposed, so a
                    // later Enable call switches it back on.
                    Disable(solutionFileWatcher);
                }
            }
            catch (Exception exc)
            {
                // Failures from the checks or the watcher setup are reported instead of thrown,
                // and a watcher that was already assigned stays in place.
                onError("Setting up file watcher failed. ", exc);
            }
        }

        private static void Disable(Opt<CoalescedFileWatcher> watcher)
        {
            watcher.Map(w => w.SetEnabled(false));
        }

        private static void Dispose(Opt<CoalescedFileWatcher> watcher)
        {
            // The lambda runs only when a watcher exists; the field is not reset to None
            // afterwards, so it still holds the disposed watcher.
            watcher.Map(w =>
            {
                w.Dispose();
                return Unit.Value;
            });
        }

        private static void Enable(Opt<CoalescedFileWatcher> watcher)
        {
            watcher.Map(w => w.SetEnabled(true));
        }
    }
}
