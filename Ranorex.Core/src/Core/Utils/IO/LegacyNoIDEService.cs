/*
 * Stands in for an IDE when none is present. It reports no project folder, no open solution, no
 * debugger and no edit permissions. Its actions do nothing, and only the read-only file check does
 * real work.
 */
using System;
using Ranorex.Common.Types;
using Ranorex.Libs;

namespace Ranorex.Core.Utils.IO
{
    internal class NoIDEService : IIDEService
    {
        /// <summary>
        /// Both events start with an empty handler, so invoking them never meets a null delegate.
        /// </summary>
        public event EventHandler RunWithDebuggerChanged = (a, b) => { };
        public event EventHandler KeyboardFocusChanged = (a, b) => { };

        public Opt<string> CurrentProjectFolder
        {
            // The empty Opt signals that no project folder exists, so callers take their
            // no-project path.
            get { return Opt<string>.ClassUnit; }
        }

        public bool HasSolutionSettings { get { return false; } }

        public bool HasOpenSolution
        {
            get { return false; }
        }

        public bool IsDebuggerRunning
        {
            get { return false; }
        }

        public bool HasEditDatasourcePermission { get { return false; } }
        public bool HasEditTestcasePermission { get { return false; } }

        public bool IsStudioMode { get { return false; } }

        public bool RunWithDebugger { get { return false; } }

        public Opt<string> GetRelativePathToProjectFolder(string path)
        {
            // No path can be made relative without a project folder, so the empty Opt is returned
            // for any input.
            return Opt<string>.ClassUnit;
        }

        public void AddExistingFolderToProject (string directory)
        {
        }

        public void AddExistingFolderToProject (string directory, Action<string> onFail)
        {
        }

        public void UpdateToolbar()
        {
        }

        public void CreateSolutionSettingsForCurrentSolution()
        {
        }

        public void UpdateProjectBrowser()
        {
        }

        public void TryMakeSaveable (Ranorex.Common.Types.AbsoluteFilePath path)
        {
        }

        public bool IsFileReadOnly(String path)
        {
            // The only member that does real work, delegating to the shared file system helper.
            return Ranorex.Libs.FileSystem.IsFileReadOnly(path);
        }
    }
}
