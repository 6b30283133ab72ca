using Ranorex.Core.Instrumentation;

using System;

namespace Ranorex.Core.Remoting
{
    /// <summary>Ios Options interface containing set of instrumentation options.</summary>
    public interface IIosOptions : IOptions
    {
        /// <summary>
        /// Application identifieer
        /// </summary>
        string AppId { get; }
        /// <summary>
        /// The Name of the device
        /// </summary>
        string DeviceName { get; }
        /// <summary>
        /// Directory of input ipa.
        /// </summary>
        string InputPath { get; }
        /// <summary>
        /// Directory of output ipa and keychain.
        /// </summary>
        string OutFile { get; }
        /// <summary>
        /// PKCS#12 container path to export from
        /// </summary>
        string P12Path { get; }
        /// <summary>
        /// PKCS#12 password to export with
        /// </summary>
        string Password { get; }
        /// <summary>
        /// Path to provisioning profile
        /// </summary>
        string ProvisionPath { get; }
        
        
        /// <summary>
        /// Indicates whether the Deployment process should be skipped
        /// </summary>
        bool SkipDeployment { get; }
        
        /// <summary>
        /// Indicates whether the Instrumentation process should be skipped
        /// </summary>
        bool SkipInstrumentation { get; }

        /// <summary>
        /// Path to the Entitlements.plist file.
        /// </summary>
        string EntitlementsPath { get; }

        /// <summary>
        /// The Udid of the device.
        /// </summary>
        string Udid { get; }

        /// <summary>
        /// Configures the amount of connections the agent should buffer if the agent side of the socket connection is not ready.
        /// </summary>
        int PickerCapacity { get;  }

        /// <summary>
        /// Specifies the file the instrumented ipa is to be exported to.
        /// If this value is null no export will be done.
        /// </summary>
        String CustomInstrumentedIpaFileLocation { get; }

        /// <summary>
        /// Configures the amount of connections the agent should buffer if the agent side of the socket connection is not ready.
        /// </summary>
        int CollectionCapacity { get; }

        /// <summary>
        /// Controls weather the ios browser bundle is to be deployed onto the device.
        /// </summary>
        bool DeployBrowser { get; }

        /// <summary>
        /// Controls weather the ios service bundle is to be deployed onto the device.
        /// </summary>
        bool DeployService { get; }

        /// <summary>
        /// Controls weather the ios browser bundle is to be uninstalled from the device.
        /// </summary>
        bool UninstallBrowser { get; }

        /// <summary>
        /// Controls weather the ios service bundle is to be uninstalled from the device.
        /// </summary>
        bool UninstallService { get; }

        /// <summary>
        /// Specifies if the uninstall should fail when one of the process' fail.
        /// </summary>
        bool FailUninstall { get; }

        /// <summary>
        /// Specifies instrumentation options
        /// </summary>
        InstrumentIpaOptions InstrumentationOptions { get; }

        /// <summary>
        /// Specifies the code directory version that will be written into the Mach-O.
        /// </summary>
        CodeDirectoryVersion codeDirectoryVersion { get; }
    }
}
