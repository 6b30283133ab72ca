using System;
using System.ComponentModel;
using System.Reflection;

using Ranorex.Core.CmdLine;
using Ranorex.Core.Remoting;

namespace Ranorex.Core.Instrumentation
{
    /// <summary>
    /// Options for iOS instrumentation process
    /// </summary>
    sealed class IosOptions : CommonOptions, IIosOptions
    {
        /// <summary>
        /// Class constructor
        /// </summary>
        public IosOptions()
            : base(CommonOptions.Technologies.Ios)
        {
            // Every delegating property below reads and writes through this object, so it has to
            // exist before the parser or CommonOptions.Copy assigns any of them.
            InstrumentationOptions = new InstrumentIpaOptions();
        }

        /// <summary>
        /// Additional constructor to copy values
        /// from a base option set
        /// </summary>
        public IosOptions(CommonOptions opts)
            : this()
        {
            // make a copy of the common options first
            CommonOptions.Copy(this, opts);

            // This replaces the instance made by this(), so all delegated settings start from
            // InstrumentIpaOptions defaults whatever CommonOptions.Copy wrote into the earlier
            // one.
            InstrumentationOptions = new InstrumentIpaOptions();
        }

        /// <summary>
        /// Either UDID or devicename can be given.
        /// </summary>
        [global::Ranorex.Core.CmdLine.Option("u", "udid", false, HelpText = "The unique device identifier for the device on that the application shall be installed (Note: instead of UDID " +
            " the new option 'devicename' can be used). To get the UDID " +
            " start Ranorex Studio open the manage devices dialog and select your device (that was added as a USB device) and click edit. In the meta data field you will find the UDID of the device.")]
        public String Udid { get; set; }

        /// <summary>
        /// This is the alternative to Udid for choosing the target device. The name must match the
        /// device name exactly.
        /// </summary>
        [global::Ranorex.Core.CmdLine.Option("dn", "devicename", HelpText =
            "The name of the device. You can specify the name instead of the UDID. The name needs to exactly match the name, you set for your device in the settings app of that device.")]
        public string DeviceName { get; set; }

        /// <summary>
        /// Path to IPA (iPhone app) to instrument
        /// </summary>
        [global::Ranorex.Core.CmdLine.Option("ip", "inputpath", HelpText = "The path to the application archive (*.ipa).")]
        public String InputPath { get; set; }

        /// <summary>
        /// Outfile for instrumented APP
        /// </summary>
        [Browsable(false)]
        [global::Ranorex.Core.CmdLine.Option("o", "outfile", false, HelpText = "Sets a custom output location for the instrumented file. This can be a directory or a file path. Read/Write permission is required for this path. " +
            "If a directory was specified,  (to specify a directory add a trailing '\\') the process will place the APP file in it with the -instrumented suffix added to the source file name. If the file already exists it will be overwritten. This option only has an effect " +
            "if an APP is instrumented (no skip).")]
        public new String OutFile { get; set; }

        /// <summary>
        /// Skip instrumentation for the given IPA
        /// (deploy IPA as is)
        /// </summary>
        [Browsable(false)]
        [global::Ranorex.Core.CmdLine.Option("si", "skipinstrumentation", false, DefaultValue = false, HelpText = "Set this switch to skip mobile application instrumentation.")]
        public Boolean SkipInstrumentation
        {
            get
            {
                // There is no field of its own. Skipping is stored as the inverse of Instrument,
                // so setting this to true leaves Instrument false, and setting Instrument
                // elsewhere changes this value too.
                return InstrumentationOptions.Instrument == false;
            }
            set
            {
                InstrumentationOptions.Instrument = value == false;
            }
        }

        /// <summary>
        /// Skip deployment for the given IPA
        /// </summary>
        [Browsable(false)]
        [global::Ranorex.Core.CmdLine.Option("sd", "skipdeployment", false, DefaultValue = false, HelpText = "Set this switch to skip IPA file deployment.")]
        public Boolean SkipDeployment { get; set; }

        /// <summary>
        /// Path to key
        /// </summary>
        [global::Ranorex.Core.CmdLine.Option("k", "keypath", false, HelpText = "The path to the p12 key file (*.p12).")]
        public String P12Path
        {
            // Like the properties that follow, this is only a view onto InstrumentationOptions and
            // keeps no value of its own.
            get
            {
                return InstrumentationOptions.KeyPath;
            }
            set
            {
                InstrumentationOptions.KeyPath = value;
            }
        }

        /// <summary>
        /// Path to entitlements
        /// </summary>
        [global::Ranorex.Core.CmdLine.Option("ep", "entitlementspath", false, HelpText = "The path to optional entitlement customized file. Look for codesign entitlements file usage for more details.")]
        public String EntitlementsPath
        {
            get
            {
                return InstrumentationOptions.EntitlementsPath;
            }
            set
            {
                InstrumentationOptions.EntitlementsPath = value;
            }
        }

        /// <summary>
        /// Code directory version for the IPA
        /// </summary>
        [global::Ranorex.Core.CmdLine.Option("cd", "codedirectoryversion", false, HelpText = "Code Directory Version for IPA")]
        public CodeDirectoryVersion codeDirectoryVersion
        {
            get { return InstrumentationOptions.codeDirectoryVersion; }
            set { InstrumentationOptions.codeDirectoryVersion = value; }
        }
        /// <summary>
        /// Set the number limit for picker list capacity
        /// </summary>
        [global::Ranorex.Core.CmdLine.Option("pc", "pickercapacity", false, HelpText = "set the maximum number of picker list items")]
        public Int32 PickerCapacity
        {
            // The number is passed on without a range check, so zero or negative values reach
            // InstrumentationOptions unchanged.
            get { return InstrumentationOptions.PickerCapacity; }
            set { InstrumentationOptions.PickerCapacity = value; }
        }
        /// <summary>
        /// Set the custom location for Instrumented IPA files.
        /// </summary>
        [global::Ranorex.Core.CmdLine.Option("cip", "custominstrumentedipafilelocation", false, HelpText = "set custom path for instrumented IPA files")]
        public String CustomInstrumentedIpaFileLocation
        {
            get { return InstrumentationOptions.CustomInstrumentedIpaFileLocation; }
            set { InstrumentationOptions.CustomInstrumentedIpaFileLocation = value; }
        }
        /// <summary>
        /// Set the number limit for collection list capacity
        /// </summary>
        [global::Ranorex.Core.CmdLine.Option("cc", "collectioncapacity", false, HelpText = "set the maximum number of Collection list items")]
        public Int32 CollectionCapacity
        {
            // This is also unchecked here. Any limit is up to the consumer of
            // InstrumentationOptions.
            get { return InstrumentationOptions.CollectionCapacity; }
            set { InstrumentationOptions.CollectionCapacity = value; }
        }
        
        /// <summary>
        /// Password for the key
        /// </summary>
        [global::Ranorex.Core.CmdLine.Option("pw", "password", false, IsSecret = true, HelpText = "The password for the p12 key file.")]
        public String Password
        {
            get
            {
                return InstrumentationOptions.Password;
            }
            set
            {
                InstrumentationOptions.Password = value;
            }
        }

        /// <summary>
        /// Path to provision file.        
        /// </summary>
        [global::Ranorex.Core.CmdLine.Option("pp", "provisionpath", false, HelpText = "The path to the embedded mobile provision file (*.mobileprovision).")]
        public String ProvisionPath
        { 
            get
            {
                return InstrumentationOptions.ProvisionPath;
            }
            set
            {
                InstrumentationOptions.ProvisionPath = value;
            }
        }

        /// <summary>
        /// Bundle identifier of the app to uninstall before installing
        /// </summary>
        [global::Ranorex.Core.CmdLine.Option("ai", "appid", false, DefaultValue = "", HelpText = "The application Id (bundle identifier of the app). This is required so that an application can be uninstalled prior to " +
                                                                                         "installing the new archive. Can be set to '[auto]' to resolve it automatically during instrumentation.")]
        public String AppId { get; set; }

        /// <summary>
        /// Deploy Ranorex Browser App
        /// </summary>        
        [global::Ranorex.Core.CmdLine.Option("db", "deploybrowser", false, DefaultValue = false, HelpText = "Set this switch to deploy Ranorex browser app.")]
        public bool DeployBrowser { get; set; }
        /// <summary>
        /// Deploy Ranorex Service App
        /// </summary>        
        [global::Ranorex.Core.CmdLine.Option("ds", "deployservice", false, DefaultValue = false, HelpText = "Set this switch to deploy Ranorex service app.")]
        public bool DeployService { get; set; }
        /// <summary>
        /// Uninstall Ranorex Browser App
        /// </summary>        
        [global::Ranorex.Core.CmdLine.Option("ub", "uninstallbrowser", false, DefaultValue = false, HelpText = "Set this switch to uninstall Ranorex browser before deploy")]
        public bool UninstallBrowser { get; set; }
        /// <summary>
        /// Uninstall Ranorex Service App
        /// </summary>
        [global::Ranorex.Core.CmdLine.Option("us", "uninstallservice", false, DefaultValue = false, HelpText = "Set this switch to uninstall Ranorex service before deploy")]
        public bool UninstallService { get; set; }
        /// <summary>
        /// Uninstall Instrumented Mobile App
        /// </summary>
        [global::Ranorex.Core.CmdLine.Option("um", "UninstallMobileApp", false, DefaultValue = false, HelpText = "Set this switch to uninstall Ranorex Instrumented Mobile Application before deploy")]
        public bool UninstallMobileApp { get; set; }
        /// <summary>
        /// Handling failure in uninstallation process
        /// </summary>
        [global::Ranorex.Core.CmdLine.Option("uf", "uninstallfail", false, DefaultValue = false, HelpText = "Set this switch to throw exception when uninstalling an app fails.")]
        public bool FailUninstall { get; set; }

        /// <summary>
        /// Modifies the PList so that the application exits on suspend.
        /// Do not change if you do not know what you are doing.
        /// </summary>
        [Browsable(false)]
        [global::Ranorex.Core.CmdLine.Option("eos", "exitonsuspend", DefaultValue = false, Required = false, HelpText = "When set to true, the PList will be modified, so that the application terminates on suspend.")]
        public bool ExitOnSuspend
        {
            set
            {
                // This only sets the flag. The PList change itself happens later, when the app is
                // instrumented.
                InstrumentationOptions.ExitOnSuspend = value;
            }
            get
            {
                return InstrumentationOptions.ExitOnSuspend;
            }
        }

        /// <summary>
        /// Assigning a new instance swaps the values behind SkipInstrumentation, the key, provision
        /// and entitlements paths, the password, the capacities, codeDirectoryVersion and
        /// ExitOnSuspend all at once. A null here makes each of those accessors throw.
        /// </summary>
        public InstrumentIpaOptions InstrumentationOptions { get; set; }

        /// <summary>
        /// ResignOnly has no declared option, so it is read from the unparsed AdditionalOptions
        /// after parsing.
        /// </summary>
        void SetResignOption(CommonOptions opts)
        {
            string strval;
            // The short name "rs" is checked first. If it is present, "resign" is never looked at,
            // even when the "rs" text is not a valid boolean. If neither key exists, ResignOnly
            // keeps its current value.
            if (!opts.AdditionalOptions.TryGetValue("rs", out strval) &&
                !opts.AdditionalOptions.TryGetValue("resign", out strval)) return;

            bool value;
            // bool.TryParse accepts only "true" or "false", in any case and with surrounding
            // whitespace. Any other text, such as "1" or "yes", is ignored and ResignOnly stays as
            // it was.
            if (bool.TryParse(strval, out value)) InstrumentationOptions.ResignOnly = value;
        }

        /// <summary>
        /// Gets the reflected properties of this option set
        /// </summary>
        internal static PropertyInfo[] ReflectedProperties
        {
            get
            {
                return ReflectionUtil.GetProperties(typeof(IosOptions), true);
            }
        }

        /// <summary>
        /// Creates a copy for the option set
        /// </summary>
        /// <returns></returns>
        internal IosOptions Clone()
        {
            // The copy starts from a fresh instance with its own InstrumentIpaOptions. Delegated
            // values then reach it through the setters below.
            var result = new IosOptions();
            foreach (var p in ReflectedProperties)
            {
                // Properties without a setter are not copied and keep the fresh instance's values.
                if (p.CanWrite == false) continue;
                // Values are assigned as they are. A reference-type value ends up as the same
                // object in both option sets.
                p.SetValue(result, p.GetValue(this, null), null);
            }
            return result;
        }

        /// <summary>
        /// Event method, called after the parsing has created all options.
        /// </summary>
        protected override void OptionsCreated()
        {
            // By this point parsing has filled AdditionalOptions, so the resign flag can be picked
            // up. If it ran earlier, the lookup would find nothing.
            SetResignOption(this);
        }
    }
}
