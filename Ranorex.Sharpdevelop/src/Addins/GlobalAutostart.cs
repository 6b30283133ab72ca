/*
 * Sets up the Ranorex add-in when the IDE starts. Run registers string and image resources, a
 * mouse-wheel message filter, the IE11 and fallback contexts and the XML doc lookup path, then
 * builds the service container and telemetry. Container registration happens in
 * SharpDevelopBootstrap, which Bootstrapper.Setup calls back, so BaseServices.Ide has to be
 * assigned first. The workbench created and unloaded handlers pair up: the first subscribes to
 * solution-load and notification pop-up events and the second removes them again, and each handler
 * detaches itself so it runs once. A loaded solution gets a default startup project and the merge
 * tool dialog.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ranorex.Common.IO;
using Ranorex.Contracts.Integrations.Studio;
using Ranorex.Contracts.Studio;
using Ranorex.Controls;

using ICSharpCode.AvalonEdit.AddIn;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.SourceControl;
using Ranorex;
using Ranorex.Addins.Integrations;
using Ranorex.Controls.NotificationControls;
using Ranorex.Controls.Telemetry;
using Ranorex.Controls.Utils;
using Ranorex.Core;
using Ranorex.Core.NotificationService;
using Ranorex.Core.Remoting;
using Ranorex.Core.Telemetry;
using Ranorex.Core.Utils.IO;
using Ranorex.Libs;
using Ranorex.Libs.LightInject;
using Ranorex.Sharpdevelop.Coach;
using Ranorex.Libs.SourceControl;
using Ranorex.Sharpdevelop;
using ICSharpCode.SharpDevelop.Project;
using System.Windows;
using Integration = Ranorex.Libs.SourceControl.Logic.Integration;
using PopupEventArgs = Ranorex.Core.NotificationService.PopupEventArgs;

namespace Ranorex.Addins
{
    /// <summary>
    /// Autostart command whose Run is the entry point; the other members are callbacks and event
    /// handlers that Run wires up, directly or through the container.
    /// </summary>
    internal sealed class GlobalAutostart : AbstractCommand
    {
        
        public override void Run()
        {
            PrerequisiteChecker.CheckAsyncFeatureIsWorking();
            
            ResourceService.RegisterStrings("Ranorex.Sharpdevelop.Resources.StringResources", Assembly.GetAssembly(typeof(GlobalAutostart)));
            ResourceService.RegisterImages("Ranorex.Sharpdevelop.Resources.BitmapResources", Assembly.GetAssembly(typeof(GlobalAutostart)));

            System.Windows.Forms.Application.AddMessageFilter(new MouseWheelHoverFilter());
            Ie11VersionContext.RegisterIE11Context();
            
            ProjectUtil.RegisterDefaultFallbackContext(); //Register fallback context to solve initialize falls.
            
            // add Ranorex bin path to MSDN help lookup path
            try
            {
                // If the bin path cannot be determined, the error is only logged and startup
                // continues without the extra lookup directory.
                XmlDoc.XmlDocLookupDirectories.Add(RanorexEnvironment.GetRanorexBinPath());
            }
            catch (Exception e)
            {
                LoggingService.Error("Failed to get the path to the Ranorex binaries directory.", e);
            }
            
            // Instance methods are attached here, so this command object stays referenced by the
            // workbench events until the handlers detach themselves.
            WorkbenchSingleton.WorkbenchCreated += WorkbenchSingleton_WorkbenchCreated;
            WorkbenchSingleton.WorkbenchUnloaded += WorkbenchSingleton_WorkbenchUnloaded;
            
            CodeEditorSplitView.ContainerTopType = typeof(RxCodeEditorBar);

            InitRanorexComponents();
        }
        
        private static void InitRanorexComponents()
        {
            // Must be assigned before Bootstrapper.Setup below, because SharpDevelopBootstrap
            // registers this same instance in the container.
            BaseServices.Ide = new AlvoViaIDEService(BaseServices.FileSystem, new SolutionSettings());

            Bootstrapper.Setup(SharpDevelopBootstrap).SetupControls();
            
            TelemetryControlsService.AskForConfirmation();

            // Telemetry is initialized here, before the client is used on the next line.
            RxTelemetry.InitToolTelemetry(LicenseType.Team);
            
            // Reports the number of endpoints currently known to the remote service locator as the
            // mobile devices metric; with no endpoints this tracks zero.
            RxTelemetry.Client.Track(RxTelemetry.Metrics.MobileDevices(RemoteServiceLocator.Service.AllKnownEndpoints.Count));
        }

        private static void SharpDevelopBootstrap(IServiceRegistry registry)
        {
            // PerContainerLifetime keeps one instance per container, so every resolve returns the
            // same object; registrations without a lifetime argument get LightInject's default of
            // a new instance per resolve.
            registry.Register<IPropertyService, Integrations.PropertyService>(new PerContainerLifetime());
            registry.RegisterInstance(BaseServices.Ide);
            registry.Register<IIntegrationStudioService, IntegrationStudioService>();
            registry.RegisterInstance<IRoxServerFactory>(RoxServerFactory.Instance);

            registry.Register<INotificationStore, UIConfigNotificationStore>(new PerContainerLifetime());
            registry.Register<ICachingNotificationStore, CachingNotificationStore>(new PerContainerLifetime());
            registry.Register<INotificationsService, NotificationService>(new PerContainerLifetime());

            registry.Register<ICoachService, CoachService>(new PerContainerLifetime());

            // Runs NotificationService.Initialize on the instance created for
            // INotificationsService; the cast relies on the registration above, so changing the
            // implementation type breaks it.
            registry.Initialize(reg => reg.ServiceType == typeof(INotificationsService), (fac, obj) => ((NotificationService)obj).Initialize());

            SourceControlBoostrap(registry);
            new Ranorex.Integrations.ADO.AdoCompositionRoot().Compose(registry);
        }
        
        /// <summary>
        /// Registers the file system, the Git attribute and config helpers, the Git, SVN and TFS
        /// source control types, and the source control integration and service interfaces.
        /// </summary>
        private static void SourceControlBoostrap(IServiceRegistry registry)
        {
            registry.RegisterInstance<IFileSystemService>(BaseServices.FileSystem);
            registry.Register<Integration.IGitAttributeHandler,Integration.Git.GitAttribute.GitAttributeHandler>();
            registry.Register<Integration.Git.GitConfig.IIniParserFactory,Integration.Git.GitConfig.IniParserFactory>();
            registry.Register<IniParser.Model.Formatting.IIniDataFormatter,Integration.Git.GitConfig.GitConfigDataFormatter>();
            registry.Register<Integration.Git.GitConfig.IGitConfigHandler,Integration.Git.GitConfig.GitConfigHandler>();
            registry.Register<Integration.Git.GitSourceControl>();
            registry.Register<Integration.Svn.SvnSourceControl>();
            registry.Register<SccTfsSourceControl>();
            registry.Register<Integration.ISourceControlIntegration,Integration.SourceControlIntegration>();
            registry.Register<ISourceControlService,CoreSourceControlService>();
        }
        
        static void ProjectService_SolutionLoaded(object sender, SolutionEventArgs e)
        {
            // Reads the solution from ProjectService rather than from the event args; a null open
            // solution skips both steps.
            Solution solution = ProjectService.OpenSolution;
            if (solution != null)
            {
                UpdateStartupProject(solution);
                SourceControlService.ShowMergeToolIntegrationDialog();
            }
        }
        
        /// <summary>
        /// Only fills in a missing startup project: it takes the first name in
        /// RxTestingUtil.TestSuiteFileNames and assigns the project containing that file; with no
        /// test suite files or an existing startup project, the preferences stay unchanged.
        /// </summary>
        static void UpdateStartupProject(Solution solution)
        {
            if (solution == null) {
                throw new ArgumentNullException("solution");
            }
            
            SolutionPreferences preferences = solution.Preferences;
            if (preferences.StartupProject == null) {
                string firstFoundTestSuiteFileName = RxTestingUtil.TestSuiteFileNames.FirstOrDefault();
                if (firstFoundTestSuiteFileName != null) {
                    preferences.StartupProject = solution.FindProjectContainingFile(firstFoundTestSuiteFileName);
                }
            }
        }
        
        /// <summary>
        /// Resolved from the locator on every access; since the service is registered per
        /// container, the subscription in the created handler and the removal in the unloaded
        /// handler act on the same instance.
        /// </summary>
        private INotificationsService NotificationsService => Ranorex.Libs.Services.Locator.GetInstance<INotificationsService>();

        /// <summary>
        /// Runs once, because it detaches itself right after initializing the coach service; the
        /// cast to CoachService depends on the registration in SharpDevelopBootstrap.
        /// </summary>
        void WorkbenchSingleton_WorkbenchCreated(object sender, EventArgs e)
        {
            ((CoachService)Ranorex.Libs.Services.Locator.GetInstance<ICoachService>()).Init();
            WorkbenchSingleton.WorkbenchCreated -= WorkbenchSingleton_WorkbenchCreated;
            
            //listen to solution load events
            ProjectService.SolutionLoaded += ProjectService_SolutionLoaded;
            NotificationsService.PopupActivated += NotificationService_PopUpActivated;
            // Makes ShellExecute the default display binding for files ending in .exe.
            DisplayBindingService.SetDefaultCodon(".exe", "ShellExecute");
        }

        private void StatusBarNotificationButton_Click(object sender, RoutedEventArgs e)
        {
            SharpDevelopHelper.OpenStudioPadByType(typeof(RxNotificationsPad));
        }

        private void NotificationService_PopUpActivated(object sender, PopupEventArgs e)
        {
            // Anchors the pop-up to the status bar's notification control.
            var containingControl = WorkbenchSingleton.StatusBar.GetNotificationControl();
            NotificationsPopUp.ShowPopUp(e.Notification, containingControl);
        }

        /// <summary>
        /// Reverses the created handler's subscriptions, disposes the data cache job queue and
        /// unregisters the IE11 context registered in Run.
        /// </summary>
        void WorkbenchSingleton_WorkbenchUnloaded(object sender, EventArgs e)
        {
            WorkbenchSingleton.WorkbenchUnloaded -= WorkbenchSingleton_WorkbenchUnloaded;
            
            ProjectService.SolutionLoaded -= ProjectService_SolutionLoaded;
            NotificationsService.PopupActivated -= NotificationService_PopUpActivated;
            DataCacheService.JobQueue.Dispose();
            
            Ie11VersionContext.UnregisterIE11Context();
        }
    }
}
