/*
 * Registers the merger's services, view models and dialog in the shared LightInject container.
 * Setup registers the fixed set at startup. SetupRuntime adds the parsed AppInput, which
 * OpenFileExternalService takes in its constructor, so it must run before that service is
 * resolved.
 */
using Ranorex.Common.IO;
using Ranorex.Controls.Services;
using Ranorex.Controls.Wpf.Services;
using Ranorex.Core.Utils;
using Ranorex.Libs.LightInject;
using Ranorex.Libs.Xml;
using Ranorex.Tools.Logic.Merging;
using Ranorex.Tools.Services;
using Ranorex.Tools.Utils.Input;
using Ranorex.Tools.ViewModels.Implementations.Runtime;
using Ranorex.Tools.ViewModels.Interfaces;
using Ranorex.Tools.Views;

namespace Ranorex.Tools.Utils.Services
{
    internal static class Bootstrapper
    {
        /// <summary>
        /// The cast throws if the global locator is not a LightInject ServiceContainer.
        /// </summary>
        private static ServiceContainer Container => (ServiceContainer)SvcContainer.Locator;

        public static void Setup()
        {
            Container.RegisterInstance<IFileSystemService>(new FileSystemService());
            // A second FileSystemService instance supplies the file service, separate from the one
            // registered above.
            Container.RegisterInstance<IFileService>(new FileSystemService().File);

            Container.RegisterInstance<ILifecycleService>(new LifecycleService());
            
            Container.Register<IMergerLogic<XmlNode>, MergerLogicXml>();
            Container.Register<IConflictResolutionVm, ConflictResolutionVm>();
            Container.Register<IHelpViewModel, HelpViewModel>();
            Container.Register<IConflictDialogVm, ConflictDialogVm>();
            Container.Register<ConflictDialog>();

            // PerContainerLifetime gives one shared Configuration, so every consumer sees the same
            // in-memory settings. The other Register calls use LightInject's default transient
            // lifetime.
            Container.Register<IConfiguration<MergerSettings>, Configuration<MergerSettings>>(new PerContainerLifetime());
            Container.Register<IOpenFileExternalService, OpenFileExternalService>();
            Container.Register<IMessageBoxService, WpfMessageBoxService>();
        }

        public static void SetupRuntime(AppInput appInput)
            => Container.RegisterInstance(appInput);
    }
}
