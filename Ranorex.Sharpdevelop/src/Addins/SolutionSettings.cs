/*
 * Keeps the Ranorex solution settings file in step with the solution lifecycle while the
 * SolutionSettings feature flag is on. Creating a solution creates the settings file and queues an
 * action that adds it to a solution folder. Loading registers the solution directory, then runs
 * and clears that queue. Closing the solution, or removing its settings file, unregisters the
 * settings. Loading and closing also disconnect all remote plugin endpoints, and every event
 * handler goes through Try, which logs failures instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Project;
using NLog;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Core.Remote.Service;
using Ranorex.Libs;
using Ranorex.Libs.Domain;

namespace Ranorex.Addins
{
    internal class SolutionSettings : ISolutionSettings
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Holds actions deferred until OnSolutionLoad. CreateSolutionSettings keeps at most one
        /// entry, and OnSolutionLoad empties the list whether or not the actions succeed.
        /// </summary>
        private readonly List<Action> executeAfterSolutionLoaded = new List<Action>();

        public bool ExistsForCurrentSolution => Ranorex.Core.Configuration.SolutionSettings.File.HasValue;

        public SolutionSettings()
        {
            RegisterEvents();
        }

        public void CreateForCurrentSolution()
        {
            CreateForExistingSolution(ProjectService.OpenSolution);
        }

        private static AbsoluteFilePath GetSolutionSettingsFilePath(Solution s)
        {
            // The file is named Ranorex, with the solution settings extension, and lives in the
            // solution's directory.
            return AbsoluteFilePath.WithPath(AbsoluteDirPath.FromString(s.Directory)).AndFile(FileName.WithName("Ranorex").AndExtension(FileExtensions.SolutionSettings));
        }

        /// <summary>
        /// Failures are logged with the action name and swallowed, so an exception in one handler
        /// does not escape into the ProjectService event.
        /// </summary>
        private static void Try(string actionName, Action a)
        {
            try
            {
                a.Invoke();
            }
            catch (Exception ex)
            {
                logger.Error(ex, "SolutionSettings -> " + actionName + " failed.");
            }
        }

        private static void OnFileRemovedInProjectBrowser(object sender, FileEventArgs e)
        {
            Ranorex.Core.Configuration.SolutionSettings.File.Map(delegate (AbsoluteFilePath settingsFile)
            {
                // The removed path is parsed inside OptEx.Try; a path that cannot be parsed fails
                // the comparison, and nothing is unregistered.
                Opt<AbsoluteFilePath> opt = OptEx.Try(() => AbsoluteFilePath.FromString(e.FileName));
                if (opt.HasValue && opt.Value == settingsFile)
                {
                    OnSolutionSettingsFileRemoved();
                }
            });
        }

        private static void OnSolutionSettingsFileRemoved()
        {
            Ranorex.Core.Configuration.SolutionSettings.Unregister();
            Try("ProjectBrowserControl.Update", delegate
            {
                ProjectBrowserPad.Instance.ProjectBrowserControl.Update();
            });
        }

        private void CreateForExistingSolution(Solution s)
        {
            // Creating and then loading in sequence runs the queued add-to-folder action at once
            // for the already open solution.
            s.CheckNotNull("s");
            CreateSolutionSettings(s);
            OnSolutionLoad(s);
        }

        private void CreateSolutionSettings(Solution solution)
        {
            AbsoluteFilePath filePath = GetSolutionSettingsFilePath(solution);
            Ranorex.Core.Configuration.SolutionSettings.Create(filePath);
            executeAfterSolutionLoaded.Clear();
            // The queued action uses ProjectService.OpenSolution rather than the solution passed
            // in, so that solution must be the open one when OnSolutionLoad runs.
            executeAfterSolutionLoaded.Add(delegate
            {
                SolutionFolderUtil.AddToSolutionFolder(ProjectService.OpenSolution, Ranorex.Core.Configuration.SolutionSettings.File.Value);
                ProjectService.OpenSolution.Save();
            });
        }

        private void OnSolutionLoad(Solution solution)
        {
            try
            {
                AbsoluteDirPath dir = AbsoluteDirPath.FromString(solution.Directory);
                Ranorex.Core.Configuration.SolutionSettings.RegisterFolder(dir);
                executeAfterSolutionLoaded.ForEach(delegate (Action a)
                {
                    a.Invoke();
                });
            }
            finally
            {
                // The queue is cleared and the project browser refreshed even when registration or
                // a queued action throws.
                executeAfterSolutionLoaded.Clear();
                ProjectBrowserPad.RefreshViewCoalescedAsync();
            }
        }

        private void RegisterEvents()
        {
            // With the flag off, no lifecycle handlers are attached, and only direct calls to this
            // class have any effect.
            if (FeatureFlags.SolutionSettings)
            {
                ProjectService.SolutionCreated += delegate (object s, SolutionEventArgs a)
                {
                    Try("SolutionCreated", delegate
                    {
                        CreateSolutionSettings(a.Solution);
                    });
                };
                ProjectService.SolutionLoaded += delegate (object s, SolutionEventArgs a)
                {
                    Try("SolutionLoaded", delegate
                    {
                        OnSolutionLoad(a.Solution);
                    });
                };
                ProjectService.SolutionClosed += delegate (object s, EventArgs a)
                {
                    Try("SolutionClosed", delegate
                    {
                        Ranorex.Core.Configuration.SolutionSettings.Unregister();
                    });
                };
                // Remote plugin endpoints are disconnected both before a solution loads and before
                // one closes.
                ProjectService.SolutionLoading += delegate (object s, EventArgs a)
                {
                    Try("SolutionLoading", delegate
                    {
                        RemotePluginService.Instance.DisconnectAllEndpoints();
                    });
                };
                ProjectService.SolutionClosing += delegate (object s, SolutionEventArgs a)
                {
                    Try("SolutionClosing", delegate
                    {
                        RemotePluginService.Instance.DisconnectAllEndpoints();
                    });
                };
                FileService.FileRemoved += OnFileRemovedInProjectBrowser;
            }
        }
    }
}
