/*
 * Defines what the rest of the core needs from the hosting IDE, so that code can work without a
 * direct dependency on it. Callers can query the open solution and project, the debugger state and
 * the user's permissions, and can subscribe to changes of the debugger setting and of keyboard
 * focus. Values that may be absent, such as the project folder or solution name, come back as Opt
 * results, and operations that may fail return a bool. Other members add files and folders, create
 * or delete projects, refresh the toolbar and project browser, and report errors.
 */
using Ranorex.Common.Types;
using System;
using System.Collections.Generic;

namespace Ranorex.Core.Utils.IO
{
    internal interface IIdeService
    {
        Opt<string> CurrentProjectFolder { get; }

        bool HasOpenSolution { get; }

        bool HasSolutionSettings { get; }

        bool HasRanorexHelpersProject { get; }

        Opt<string> SolutionName { get; }

        bool IsDebuggerRunning { get; }

        bool RunWithDebugger { get; }

        bool HasEditDatasourcePermission { get; }

        bool HasEditTestcasePermission { get; }

        bool IsStudioMode { get; }

        event EventHandler RunWithDebuggerChanged;

        event EventHandler KeyboardFocusChanged;

        void AddExistingFolderToProject(string directory);

        /// <summary>
        /// onFail receives a string when adding the folder fails, so the caller decides how to
        /// report it.
        /// </summary>
        void AddExistingFolderToProject(string directory, Action<string> onFail);

        Opt<string> GetRelativePathToProjectFolder(string path);

        void CreateSolutionSettingsForCurrentSolution();
        /// <summary>
        /// The returned manager reports the local and solution license servers and can create,
        /// update or remove the solution license.
        /// </summary>
        ISolutionLicenseManager GetLicenseManagerSolutionHelper();

        void AddFileToCurrentSolution(AbsoluteFilePath path);

        bool TryDeleteRanorexHelpersProject();
        /// <summary>
        /// Pairs with TryDeleteRanorexHelpersProject; HasRanorexHelpersProject reports the current
        /// state.
        /// </summary>
        bool TryCreateRanorexHelpersProject();

        bool TryDeleteProject(Name projectName);

        /// <summary>
        /// If language is omitted, the project is created for C#.
        /// </summary>
        bool TryCreateRanorexProject(string projectName, string projectFileName, string projectTemplateName, string language = "C#");

        void UpdateToolbar();

        void UpdateProjectBrowser();

        void ExpandProjectBrowserItem(string name);

        void TryMakeSaveable(AbsoluteFilePath path);

        bool IsFileReadOnly(string path);

        bool TryOpenSpy();

        IEnumerable<string> GetProjectNames();

        void NotifyFileSaved(AbsoluteFilePath path);

        void HandleError(string message, string caption);

        Ranorex.Libs.FormsTheme.Theme GetTheme();

        void SelectTheme(Libs.FormsTheme.Theme theme);
    }
}
