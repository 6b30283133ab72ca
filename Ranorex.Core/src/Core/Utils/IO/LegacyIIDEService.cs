/*
 * Declares the internal contract through which core code queries and drives the hosting IDE. It
 * covers solution and debugger state, edit permissions, project-relative paths, and requests to
 * refresh the toolbar or project browser, with events raised when debugger use or keyboard focus
 * changes.
 */
using System;
using Ranorex.Common.Types;

namespace Ranorex.Core.Utils.IO
{
    internal interface IIDEService
    {
        event EventHandler RunWithDebuggerChanged;
         event EventHandler KeyboardFocusChanged;
         
		Opt<string> CurrentProjectFolder { get; }

        /// <summary>
        /// If any solution is opened
        /// </summary>
	    bool HasOpenSolution { get; }
        
        /// <summary>
        /// If solution-related settings are currently available
        /// </summary>
	    bool HasSolutionSettings { get; }
        
        /// <summary>
        /// If debugger instance is running
        /// </summary>
	    bool IsDebuggerRunning { get; }

        void AddExistingFolderToProject(string directory);
        /// <summary>
        /// This overload also takes a callback that receives a string, for callers that must react
        /// when adding the folder fails.
        /// </summary>
        void AddExistingFolderToProject(string directory, Action<string> onFail);

        bool RunWithDebugger { get; }	   
        bool HasEditDatasourcePermission { get; }
        bool HasEditTestcasePermission { get; }
        
        Opt<string> GetRelativePathToProjectFolder(string path);
        void CreateSolutionSettingsForCurrentSolution();
		void UpdateToolbar();
        void UpdateProjectBrowser();
        void TryMakeSaveable(AbsoluteFilePath path);
        bool IsFileReadOnly(string path);
        bool IsStudioMode { get; }        
    }
}
