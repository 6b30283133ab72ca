/*
 * Runs the iOS instrumentation tool with the given options and relays its progress and messages to
 * subscribers. A path service is either created or injected, and the target path starts out as the
 * input path. Run resolves the tool factory through the remote service locator, creates a tool for
 * the iOS platform, and passes it the progress handler and a message callback. Each progress
 * update sets Progress, raises ProgressChanged with no user state and publishes a status message.
 */
using System;
using System.ComponentModel;
using Ranorex.Core;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Messaging;
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.PlatformComponents.RxEnvironment;
using Ranorex.Plugin.Mobile.PlatformComponents.RxEnvironment.Implementation;

namespace Ranorex.Plugin.Mobile.JalvaLor.Instrumentation
{
    internal class IosWorker : ForwardingMessagePublisher, IDeployingWorker
    {
        private readonly IosOptions options;
        private readonly IPathService pathService;
        private string targetIpaPath;
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged =
            delegate (object a, ProgressChangedEventArgs b) { };

        public IosWorker(IosOptions options)
        {
            this.options = options ?? throw new ArgumentNullException(nameof(options));
            targetIpaPath = this.options.InputPath;
            IPathServiceFactory pathServiceFactory = new PathServiceFactory();
            pathService = pathServiceFactory.Create();
        }

        /// <summary>
        /// Takes an injected path service; both constructors reject null arguments.
        /// </summary>
        public IosWorker(IosOptions options, IPathService pathService)
        {
            this.options = options ?? throw new ArgumentNullException(nameof(options));
            targetIpaPath = this.options.InputPath;
            this.pathService = pathService ?? throw new ArgumentNullException(nameof(pathService));
        }

        public int Progress { get; private set; }

        public void Run()
        {
            Core.PluginManager.Instance.LoadDefaultPlugins();
            var toolsFactory = RemoteServiceLocator.Service.Resolve<IToolRunnerFactory>();
            var config = toolsFactory.CreateDefaultConfig();

            var tool = toolsFactory.Create(RemotePlatform.Ios, config);
            tool.Instrument(options, ProgressChangedHandler, m => PublishMessage(m));
            // Reports 100 with "All done" once the tool returns.
            ProgressChangedHandler(100, "All done");
        }

        public bool IsDeploying(ProgressChangedEventArgs e)
        {
            // Progress events here carry no mode, so this worker cannot tell deployment progress
            // apart and always throws.
            throw new NotSupportedException();
        }

        private void ProgressChangedHandler(int value, string message)
        {
            Progress = value;
            ProgressChanged(this, new ProgressChangedEventArgs(value, null));
            PublishMessage(new Message(MessageTypes.Status, message));
        }
    }
}
