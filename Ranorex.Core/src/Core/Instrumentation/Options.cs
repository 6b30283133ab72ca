/*
 * Holds the settings of the instrumentation pages, one class per page, whose properties carry
 * Option attributes giving a short and a long command-line switch, help text and defaults.
 * CommonOptions carries what every page shares and turns a page name into a Technologies value.
 * Its PageName switch is tied by RuntimeOptionSwitch attributes to the options class of each page.
 * A page class is built either empty or from an existing CommonOptions, and in the second case
 * Copy brings over the shared window settings. AndroidOptions also gathers a set of APK
 * instrumentation switches, which its OptionsCreated override rebuilds from AdditionalOptions.
 */
using System;
using System.ComponentModel;
using Ranorex.Core.CmdLine;
using Ranorex.Core.Remoting.RecordItems;

namespace Ranorex.Core.Instrumentation
{
  /////////////////////////////////
  //Common for all pages        ///
  /////////////////////////////////
  class CommonOptions : OptionsBase
  {
    /// <summary>
    /// Member names matter beyond the enum: the constructor taking a Technologies value turns its
    /// name into PageName, which ToTechology then parses back, so renaming a member changes the
    /// page name it yields.
    /// </summary>
    public enum Technologies
    {
      Unknown,
      UserSelect,
      MobileUserSelect,
      Android,
      Chrome,
      Chromium,
      EdgeChromium,
      FireFox,
      Flex,
      Ios,
      UIAutomation
    }

    /// <summary>
    /// Shared help text for the output-file switches of derived pages. Only the first segment is
    /// verbatim; the second is a regular literal, so its '\\' prints as a single backslash.
    /// </summary>
    protected const string OutFileHelpText = @"Sets a custom output location for the instrumented file. This can be a directory or a file path. Read/Write permission is required for this path. If a directory was specified,  " +
"(to specify a directory add a trailing '\\') the process will place the APP file in it with the -instrumented suffix added to the source file name. If the file already exists it will be overwritten. " +
"This option only has an effect if an APP is instrumented (no skip).";

    /// <summary>
    /// Backing field for PageName; it starts empty, but every constructor sets PageName, so a
    /// constructed instance holds a technology name.
    /// </summary>
    string pageName = string.Empty;

    /// <summary>
    /// Builds an instance with no page: the chained constructor sets PageName to "Unknown", which
    /// ToTechology leaves as Technologies.Unknown, and Help is switched on afterwards.
    /// </summary>
    public CommonOptions()
      : this(Technologies.Unknown)
    {
      Help = true;
    }

    /// <summary>
    /// Technology is assigned first but then overwritten by the PageName setter, so the result is
    /// what ToTechology makes of the member's name. Flex becomes "Flex" and maps back to Flex,
    /// while UserSelect, MobileUserSelect and UIAutomation match no page name and end as Unknown.
    /// </summary>
    public CommonOptions(Technologies tech)
    {
      Technology = tech;
      FinishButtonText = CoreResources.FinishText;
      PageName = tech.ToString();
    }

    /// <summary>
    /// Reads settings from a loose name-value map. Copying it into a dictionary with an invariant
    /// case-insensitive comparer lets "TopMost", "topmost" or "TOPMOST" all match, but two keys
    /// that differ only in case make the copy throw. Other keys are ignored, and the defaults of
    /// the parameterless constructor, including Help = true, stay in place.
    /// </summary>
    public CommonOptions(System.Collections.Generic.IDictionary<string, string> generic)
         : this()
    {
      var d = new System.Collections.Generic.Dictionary<string, string>(generic, StringComparer.InvariantCultureIgnoreCase);
      if (d.ContainsKey("topmost"))
        TopMost = ValueConverter.FromString<bool>(d["topmost"]);
    }

    /// <summary>
    /// The RuntimeOptionSwitch attributes pair each page value with the options class for that
    /// page; select and mobileselect have no such pair. Passing the default "UserSelect" through
    /// the setter yields Technologies.Unknown, since ToTechology only knows "select".
    /// </summary>
    [Browsable(false)]
    [Option("p", "pagename", Required = false, DefaultValue = "UserSelect",
        HelpText = "Set this option to directly navigate to a specific page. Is also required for automated command line based instrumentation. Pages are: " +
                    "android, chrome, chromium, edgechromium, firefox, flex, ios. Note: The default 'Select' is not supported in the command line.")]
    [RuntimeOptionSwitch("Android", typeof(AndroidOptions))]
    [RuntimeOptionSwitch("Chrome",  typeof(ChromeOptions))]
    [RuntimeOptionSwitch("Chromium",  typeof(ChromiumOptions))]
    [RuntimeOptionSwitch("EdgeChromium",  typeof(EdgeChromiumOptions))]
    [RuntimeOptionSwitch("Firefox",  typeof(FireFoxOptions))]
    [RuntimeOptionSwitch("Flex",  typeof(FlexOptions))]
    [RuntimeOptionSwitch("Ios",  typeof(IosOptions))]
    public string PageName
    {
      get { return pageName; }
      // Each assignment recomputes Technology, so a Technology set earlier is lost. A null value
      // is stored in pageName and then fails inside ToTechology before Technology changes.
      set
      {
        pageName = value;
        Technology = ToTechology(value);
      }
    }

    [Browsable(false)]
    [Option("ss", "solutionsettings", Required = false, DefaultValue = "", HelpText = "")]
    public string SolutionSettings { get; set; }

    /// <summary>
    /// The parameterless constructor, and through it the map constructor, turns this on; the
    /// technology constructors used by the page classes leave it false.
    /// </summary>
    [Browsable(false)]
    [Option("?", "help", Required = false, DefaultValue = false, HelpText = "Displays command line arguments help.")]
    public bool Help { get; set; }

    [Browsable(false)]
    public bool ConsoleMode { get; set; }

    /// <summary>
    /// Set from the map constructor's "topmost" entry and carried over by Copy.
    /// </summary>
    [Browsable(false)]
    public bool TopMost { get; set; }

    [Browsable(false)]
    public bool HiddenPrevButton { get; set; }

    [Browsable(false)]
    public bool HiddenNextButton { get; set; }

    [Browsable(false)]
    public string FinishButtonText { get; set; }

    /// <summary>
    /// Assigning Technology directly leaves PageName unchanged, so the two can differ.
    /// </summary>
    [Browsable(false)]
    public Technologies Technology { get; set; }

    [Browsable(false)]
    public bool HiddenLabelCommandLine { get; set; }
    
    /// <summary>
    /// Copies Technology and the window and button settings only; PageName, Help, SolutionSettings,
    /// ConsoleMode and HiddenLabelCommandLine keep whatever dst had. A page built from other
    /// options therefore keeps its own PageName while taking the source's Technology.
    /// </summary>
    public static void Copy(CommonOptions dst, CommonOptions src)
    {
      dst.Technology = src.Technology;
      dst.TopMost = src.TopMost;
      dst.HiddenPrevButton = src.HiddenPrevButton;
      dst.HiddenNextButton = src.HiddenNextButton;
      dst.FinishButtonText = src.FinishButtonText;
    }

    /// <summary>
    /// Compares against each known page name using the invariant culture and ignoring case. The
    /// names are distinct, so at most one test succeeds; any other text, including "Unknown",
    /// "UserSelect" and the empty string, gives Unknown. Example: "EdgeChromium" fails the "chrome"
    /// and "chromium" tests because Equals needs the whole string to match, and it matches
    /// "edgechromium".
    /// </summary>
    private static Technologies ToTechology(string pageName) 
    {
      Technologies tech = Technologies.Unknown;

      if (pageName.Equals("android", StringComparison.InvariantCultureIgnoreCase))
        tech = Technologies.Android;

    if (pageName.Equals("select", StringComparison.InvariantCultureIgnoreCase))
        tech = Technologies.UserSelect;

      if (pageName.Equals("mobileselect", StringComparison.InvariantCultureIgnoreCase))
        tech = Technologies.MobileUserSelect;

      if (pageName.Equals("chrome", StringComparison.InvariantCultureIgnoreCase))
        tech = Technologies.Chrome;

      if (pageName.Equals("chromium", StringComparison.InvariantCultureIgnoreCase))
        tech = Technologies.Chromium;

      if (pageName.Equals("edgechromium", StringComparison.InvariantCultureIgnoreCase))
        tech = Technologies.EdgeChromium;

      if (pageName.Equals("firefox", StringComparison.InvariantCultureIgnoreCase))
        tech = Technologies.FireFox;

      if (pageName.Equals("flex", StringComparison.InvariantCultureIgnoreCase))
        tech = Technologies.Flex;

      if (pageName.Equals("ios", StringComparison.InvariantCultureIgnoreCase))
        tech = Technologies.Ios;

      return tech;
    }
  }

  //Flex page
  sealed class FlexOptions : CommonOptions
  {
    public FlexOptions() : base(Technologies.Flex) { }

    /// <summary>
    /// Copy runs after the base constructor and overwrites Technology with the source's value. A
    /// source whose Technology is Unknown leaves this page at Unknown, while PageName stays "Flex".
    /// </summary>
    public FlexOptions(CommonOptions opts) : base(Technologies.Flex) 
    {
      Copy(this, opts);
    }

    [Option("pl", "preloader", Required = true, 
    HelpText = "Enable this switch to enable the Ranorex preloader. If the switch is disabled the preloader will get deactivated.")]
    public bool EnableInstrumentation { get; set; }

    /// <summary>
    /// This switch has only a long name; its short name is null.
    /// </summary>
    [Option(null, "ie", Required = false,
    HelpText = "Enable this switch to enable Internet Explorer Flex debug player. If the switch is disabled Internet Explorer Flex debug player will get deactivated.")]
    public bool InstallInternetExplorerDebugPlayer { get; set; }

    [Option("ff", "firefox", Required = false,
    HelpText = "Enable this switch to enable the Firefox NPAPI Flex debug player. If the switch is disabled Firefox Flex debug player will get deactivated.")]
    public bool InstallFirefoxDebugPlayer { get; set; }

    [Option("ft", "flextrace", Required = false, DefaultValue = false,
    HelpText = "Enable this switch to enable Flash tracelog. If the switch is disabled flash trace log will get deactivated.")]
    public bool EnableFlashTraceLog { get; set; }
  }

  //Firefox page
  sealed class FireFoxOptions : CommonOptions
  {
    public FireFoxOptions() : base(Technologies.FireFox) { }

    public FireFoxOptions(CommonOptions Properties) : base(Technologies.FireFox) { }

    [Option("ffdir", "firefoxdirectory", Required = false,
    HelpText = "Path to Firefox installation (portable version)")]
    public string FirefoxDirectory { get; set; }

    [Option("enew", "enablenew", Required = true, 
    HelpText = "Enable this switch to install FireFox 50 (and newer) browser addon. If the switch is disabled nothing will be installed.")]
    public bool ActivateAddonNew { get; set; }

    [Option("l", "legacy", Required = false,
    HelpText = "Enable this switch to use the legacy mode to uninstall the Firefox extension installed using HKLM registry. Requires elevated permissions.")]
    public bool IsLegacyMode { get; set; }
  }

  //Chromium pages

  abstract class ChromiumBasedOptions : CommonOptions
  {   
    /// <summary>
    /// Declared abstract so each Chromium page declares the property itself with its own Option
    /// attributes and help text, while code holding a ChromiumBasedOptions can read both settings
    /// without knowing the page.
    /// </summary>
    public abstract bool ActivateAddon { get; set; }
    public abstract bool IsLegacyMode { get; set; }

    protected ChromiumBasedOptions(Technologies technology) : base(technology) { }

    /// <summary>
    /// Copy again replaces the Technology set by the base constructor with the source's value.
    /// </summary>
    protected ChromiumBasedOptions(Technologies technology, CommonOptions opts) : base(technology) 
    {
      Copy(this, opts);
    }
  }

  //Chrome page
  sealed class ChromeOptions : ChromiumBasedOptions
  {   
    public ChromeOptions() : base(Technologies.Chrome) { }
    public ChromeOptions(CommonOptions opts) : base(Technologies.Chrome, opts) { }

    [Option("e", "enable", Required = true, 
    HelpText = "Enable this switch to activate Chrome browser addon. If the switch is disabled the addon will be deactivated.")]
    public override bool ActivateAddon { get; set; }

    [Option("l", "legacy", Required = false,
    HelpText = "Enable this switch to use the legacy mode to uninstall the Chrome extension installed using Group Policies. Requires elevated permissions.")]
    public override bool IsLegacyMode { get; set; }
  }

  //Chromium page
  sealed class ChromiumOptions : ChromiumBasedOptions
  {
    public ChromiumOptions() : base(Technologies.Chromium) { }
    public ChromiumOptions(CommonOptions opts) : base(Technologies.Chromium, opts) { }

    [Option("e", "enable", Required = true,
    HelpText = "Enable this switch to activate Chromium browser addon. If the switch is disabled the addon will be deactivated.")]
    public override bool ActivateAddon { get; set; }

    [Option("l", "legacy", Required = false,
    HelpText = "Enable this switch to use the legacy mode to uninstall the Chromium extension installed using Group Policies. Requires elevated permissions.")]
    public override bool IsLegacyMode { get; set; }
  }

  //Edge Chromium page
  sealed class EdgeChromiumOptions : CommonOptions
  {
    /// <summary>
    /// The installmode switch takes its values from this enum through EnumType, and Skip is its
    /// declared default.
    /// </summary>
    public enum InstallModes
    {
      Skip,
      MessageHost,
      MessageHostAndExtension,
      UninstallAll
    }

    public EdgeChromiumOptions() : base(Technologies.EdgeChromium) { }
    public EdgeChromiumOptions(CommonOptions opts) : base(Technologies.EdgeChromium) { }

    [Option("im", "installmode", Required = false, EnumType = typeof(InstallModes), 
      HelpText = "Specifies the installation mode. Set to Skip if no installation should be done. Use MessageHost only if you want to use side-loading the extension for example.",
      DefaultValue = InstallModes.Skip)]
    public InstallModes InstallMode { get; set; }

    [Option("l", "legacy", Required = false,
    HelpText = "Enable this switch to use the legacy mode to uninstall the Edge extension installed using HKLM registry. Requires elevated permissions.")]
    public bool IsLegacyMode { get; set; }

    [Option("s", "silent", Required = false, DefaultValue = false,
      HelpText = "Silent mode - suppresses UI interactions during installation. Use for unattended/silent MSI installations.")]
    public bool SilentMode { get; set; }
  }

  //Android page
  sealed class AndroidOptions : CommonOptions
  {
    /// <summary>
    /// Values of the deploymode switch; Auto is both the declared default and what both
    /// constructors assign.
    /// </summary>
    public enum DeploymentModes
    {
      WiFi,
      Usb,
      NoDeploy,
      Auto
    }

    /// <summary>
    /// A fresh InstrumentApkOptions is assigned so the property is not null right after
    /// construction, though OptionsCreated later replaces it.
    /// </summary>
    public AndroidOptions() : base(Technologies.Android) 
    {
      DeployMode = DeploymentModes.Auto;
      InstrumentationOptions = new InstrumentApkOptions();
    }

    /// <summary>
    /// Copy runs first, so the Technology taken from the source is kept. The Android-specific
    /// defaults are set after it, and Copy touches none of them.
    /// </summary>
    public AndroidOptions(CommonOptions opts) : base(Technologies.Android) 
    {
      Copy(this, opts);
      DeployMode = DeploymentModes.Auto;
      InstrumentationOptions = new InstrumentApkOptions();
    }

    [Browsable(false)]
    [Option("d", "device", Required = false, HelpText = "The name of the device to that the APK file shall be deployed. "+
        "This parameter is not required if deploymode is set to 'NoDeploy'.")]
    public string Device
    {
      get;
      set;
    }

    [Browsable(false)]
    [Option("a", "apkfile", Required = true, HelpText = "The path where the APK file resides.")]
    public string SourceApk { get; set; }

    [Browsable(false)]
    [Option("s", "skip", Required = false, DefaultValue = false,
            HelpText = "Set this switch to skip APK file instrumentation prior to deploying.")]
    public bool SkipInstrumentation
    {
      get;
      set;
    }

    [Browsable(false)]
    [Option("dm", "deploymode", Required = false, EnumType = typeof(DeploymentModes),
      HelpText = "Specifies how the apk file shall be deployed. Set to nodeploy if the file shall not be deployed to the device. " +
      "Auto means the connection mechanism used to configure the device will be used.",
      DefaultValue = DeploymentModes.Auto)]
    public DeploymentModes DeployMode { get; set; }

    /// <summary>
    /// Uses the output-file help text shared from CommonOptions.
    /// </summary>
    [Browsable(false)]
    [Option("o", "outfile", Required = false, HelpText = OutFileHelpText)]
    public string OutFile { get; set; }

    /// <summary>
    /// Each Option attribute here names one APK instrumentation switch; the short and long names
    /// are identical and all are optional. OptionsCreated builds the InstrumentApkOptions that
    /// holds them from AdditionalOptions.
    /// </summary>
    [Browsable(false)]
    [Option("AvoidResourcesDecompiling", "AvoidResourcesDecompiling", MapValue = false, Required = false, 
             HelpText = "When set to true, does not decompile and recompile the app resources.")]
    [Option("StaticInstrumentation", "StaticInstrumentation", MapValue = false, Required = false,
             HelpText = "When set to true, instruments the app using an experimental algorithm based on adding static code.")]
    [Option("MultidexApplication", "MultidexApplication", MapValue = false, Required = false,
             HelpText = "When set to true, uses a dedicated instrumentation approach for multidex apps.")]
    [Option("RedistributedSmali", "RedistributedSmali", MapValue = false, Required = false,
             HelpText = "When set to true, adds an additional dex file to the instrumented app that contains 20% of the files from the existing dex packages.")]
    [Option("DebugInformation", "DebugInformation", MapValue = false, Required = false,
             HelpText = "When set to true, adds additional information to the instrumentation log file. Useful for troubleshooting instrumentation issues.")]
    [Option("InstrumentationFlags", "InstrumentationFlags", MapValue = false, Required = false,
             HelpText = "Additional flags to modify instrumentation behavior. Useful for troubleshooting instrumentation issues.")]
    [Option("EnableWebTesting", "EnableWebTesting", MapValue = false, Required = false,
             HelpText = "When set to true (default), shows DOM content of WebViews in the UI element tree in Ranorex Spy. Has a significant performance impact. (More information at https://www.ranorex.com/help/latest/android-testing/testing-of-mobile-websites-on-android).")]
    [Option("TreeSimplification", "TreeSimplification", MapValue = false, Required = false,
             HelpText = "When set to false, no postprocessing of the UI element tree takes place. This means a more complex element tree is displayed in Ranorex Spy, which may be useful for automating third-party Android controls. (More information: https://www.ranorex.com/help/latest/android-testing#AndroidTesting-FICandtreesimplification)")]
    [Option("FullImageComparison", "FullImageComparison", MapValue = false, Required = false,
             HelpText = "When set to true, uses a more robust image comparison mechanism to determine resource IDs for images. Decreases startup performance. (More information: https://www.ranorex.com/help/latest/android-testing#AndroidTesting-FICandtreesimplification")]
    [Option("ExtractNativeLibs", "ExtractNativeLibs", MapValue = false, Required = false,
             HelpText = "When set to true, Ranorex will change the extractNativeLibs attribute to true if it is defined in AndroidManifest.xml.")]
    [Option("SetTestOnlyFalse", "SetTestOnlyFalse", MapValue = false, Required = false,
             HelpText = "When set to true, Ranorex will set the testOnly attribute to false if it is defined in AndroidManifest.xml.")]
    [Option("RIdClass", "RIdClass", Required = false, MapValue = false, HelpText = "Allows you to specify a custom class name for locating resource IDs (e.g. com.ranorex.demo.R). " + 
      "By default, Ranorex Studio will search for IDs in <manifestpackage>.R")]
    [Option("KeyStore", "KeyStore", Required = false, MapValue = false, HelpText = "Location (full path) of the keystore used for jarsigner. " +
      "Note: For custom signing, the options Key store, Keystore alias, Keystore password, Key password and JDK bin path must all be set.")]
    [Option("KeyAlias", "KeyAlias", Required = false, MapValue = false, HelpText = "Alias of the keystore entity used for jarsigner. " +
      "Note: For custom signing Key store, Keystore alias, Keystore password, Key password and JDK bin path has to be set.")]
    [Option("JdkBinPath", "JdkBinPath", Required = false, MapValue = false, HelpText = "Full path to your current JDK installation bin folder. " +
      "Note: For custom signing, the options Key store, Keystore alias, Keystore password, Key password and JDK bin path must all be set.")]
    [Option("KeyStorePass", "KeyStorePass", Required = false, MapValue = false, IsSecret = true, HelpText = "Password of the keystore used for jarsigner. " +
      "Note: For custom signing, the options Key store, Keystore alias, Keystore password, Key password and JDK bin path must all be set. " +
      "Security warning: The password is stored in plain text." +
      "Do NOT use production certificates.")]
    [Option("KeyPass", "KeyPass", Required = false, MapValue = false, IsSecret = true, HelpText = "Password of the key used for jarsigner. " +
      "Note: For custom signing, the options Key store, Keystore alias, Keystore password, Key password and JDK bin path must all be set. " +
      "Security warning: The password is stored in plain text." +
      "Do NOT use production certificates.")]
    public InstrumentApkOptions InstrumentationOptions { get; set; }

    [Browsable(false)]
    [Option("dt", "deploytimeout", Required = false, HelpText = "Specifies the deployment timeout in seconds. If not specified the value from the ranorex config file is used.")]
    public int DeployTimeoutSeconds { get; set; }

    [Browsable(false)]
    [Option("it", "instrumenttimeout", Required = false, HelpText = "Specifies the timeout for each instrumentation step in seconds. Instrumentation steps are: Decompile, Instrument, Compile, Sign and Align." +
      " If not specified the value from the ranorex config file is used.")]
    public int InstrumentTimeoutSeconds { get; set; }

    [Option("us", "UninstallMobileApp", Required = false, DefaultValue = false,
        HelpText = "Set this switch to uninstall Ranorex Instrumented Mobile Application before deploy")]
    public bool UninstallMobileApp { get; set; }

    [Option("ai", "uninstallappid", Required = false, DefaultValue = "", 
        HelpText = "The application Id (bundle identifier of the app). This is required so that an application can be " +
            "uninstalled prior to installing the new archive. Can be set to '[auto]' to resolve it automatically during instrumentation.")]
    public string UnInstallAppId { get; set; }

    /// <summary>
    /// Replaces whatever InstrumentApkOptions the constructors created with one built from
    /// AdditionalOptions, so the instance set in the constructors does not survive this call.
    /// </summary>
    protected override void OptionsCreated()
    {
      InstrumentationOptions = InstrumentApkOptions.FromCommandLine(this.AdditionalOptions);
    }
  }
}
