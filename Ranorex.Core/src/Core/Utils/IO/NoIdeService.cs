/*
 * Implements the IDE service for running without an IDE. Most members report no solution, project,
 * debugger or permission, and most action methods do nothing or return a fixed result. A few do
 * real work: read-only checks go to FileSystem, TryOpenSpy starts the standalone Spy, HandleError
 * shows an error box, and the theme choice is read from and written to the user key-value store
 * under "Theme". NoSolutionLicenseManager is the matching license stub that
 * GetLicenseManagerSolutionHelper hands out.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ranorex.Common.Types;
using static Ranorex.Core.Configuration;
using Ranorex.Core.Utils.Domain;
using Ranorex.Libs;
using Ranorex.Libs.FormsTheme;

namespace Ranorex.Core.Utils.IO
{
    internal class NoIdeService : IIdeService
    {
        private const string ThemePropName = "Theme";


        public Opt<string> CurrentProjectFolder => Opt<string>.None;
        /// <summary>
        /// Unlike the other state properties, this is not a constant; it follows whether
        /// SolutionSettings.File, from the statically imported Configuration, has a value.
        /// </summary>
        public bool HasSolutionSettings => SolutionSettings.File.HasValue;
        public bool HasRanorexHelpersProject => false;
        public bool HasOpenSolution => false;
        public bool IsDebuggerRunning => false;
        public bool HasEditDatasourcePermission => false;
        public bool HasEditTestcasePermission => false;
        public bool IsStudioMode => false;
        public bool RunWithDebugger => false;
        public Opt<string> SolutionName => Opt<string>.None;


        /// <summary>
        /// Starting with an empty handler keeps each event delegate non-null even when nothing has
        /// subscribed.
        /// </summary>
        public event EventHandler RunWithDebuggerChanged = (a, b) => { };
        public event EventHandler KeyboardFocusChanged = (a, b) => { };


        public IEnumerable<string> GetProjectNames()
        {
            return new List<string>();
        }

        public Opt<string> GetRelativePathToProjectFolder(string path)
        {
            return Opt<string>.None;
        }

        public void AddExistingFolderToProject(string directory)
        {
        }

        public void AddExistingFolderToProject(string directory, Action<string> onFail)
        {
        }

        public void UpdateToolbar()
        {
        }

        public void CreateSolutionSettingsForCurrentSolution()
        {
        }

        public bool TryCreateRanorexHelpersProject()
        {
            return false;
        }

        /// <summary>
        /// The language argument, which defaults to "C#", is ignored like the others, and false is
        /// always returned.
        /// </summary>
        public bool TryCreateRanorexProject(string projectName, string projectFileName, string projectTemplateName,
            string language = "C#")
        {
            return false;
        }

        public void UpdateProjectBrowser()
        {
        }

        public void ExpandProjectBrowserItem(string name)
        {
        }

        public void TryMakeSaveable(AbsoluteFilePath path)
        {
        }

        public bool IsFileReadOnly(string path)
        {
            return FileSystem.IsFileReadOnly(path);
        }

        public bool TryOpenSpy()
        {
            // Returns whatever StandaloneApplications reports about starting the Spy.
            return StandaloneApplications.TryStartSpy(string.Empty);
        }

        public void AddFileToCurrentSolution(AbsoluteFilePath path)
        {
        }

        public ISolutionLicenseManager GetLicenseManagerSolutionHelper()
        {
            // A new stub is created on every call.
            return new NoSolutionLicenseManager();
        }

        public void NotifyFileSaved(AbsoluteFilePath path)
        {
        }

        public void HandleError(string message, string caption)
        {
            // MessageBox.Show is modal, so this blocks the calling thread until the user presses
            // OK.
            MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public bool TryDeleteRanorexHelpersProject()
        {
            // Returns true although nothing is deleted, whereas the create methods return false.
            return true;
        }

        public bool TryDeleteProject(Name projectName)
        {
            return true;
        }

        public Theme GetTheme()
        {
            return GetThemeInternal();
        }

        public void SelectTheme(Theme theme)
        {
            // With no user store available, the selection is dropped without error.
            var store = BaseServices.UserKeyValueStore;
            store?.Set(ThemePropName, theme.Name);
        }

        internal static Theme GetThemeInternal()
        {
            var store = BaseServices.UserKeyValueStore;
            // Without a store the default theme is used; otherwise the stored name, or the default
            // theme's name when none is stored, is resolved through Themes.FromNameOrDefault.
            return store != null ? Themes.FromNameOrDefault(store.Get(ThemePropName, Themes.Default.Name)) : Themes.Default;
        }
        
        private class NoTheme : Theme
        {
            public NoTheme() : base(string.Empty, "None")
            {
            }
        }
    }


    /// <summary>
    /// Reports the license as neither added nor allowed to be added, has no local or solution
    /// server, and both actions do nothing.
    /// </summary>
    internal class NoSolutionLicenseManager : ISolutionLicenseManager
    {
        public bool IsAdded => false;
        public bool IsAddAllowed => false;
        public Opt<string> LocalServer { get; } = Opt<string>.None;
        public Opt<string> SolutionServer { get; } = Opt<string>.None;

        public void CreateOrUpdate()
        {
        }

        public void Remove()
        {
        }
    }
}
