/*
 * Lists the online help topics as shared HelpKeyword instances, each created once during type
 * initialization by passing its path to HelpKeyword.FromHelpPath. That factory trims leading
 * slashes from the path and appends it to HelpBaseUrl, so every field holds an absolute URL that
 * ends in the path's trailing slash. The fields do not depend on each other, so their order in the
 * class does not matter, and none of them is ever null.
 */
namespace Ranorex.Core.Utils.Help
{
    /// <summary>
    /// The help topics the program links to (online user guide); each path is the topic's name.
    /// </summary>
    public static class HelpKeywords
    {
        /// <summary>
        /// Example: FromHelpPath("automation-helpers/") yields HelpBaseUrl followed by
        /// "automation-helpers/". Writing "/automation-helpers/" would give the same URL because
        /// leading slashes are trimmed, while dropping the trailing slash would give a different
        /// URL that compares unequal.
        /// </summary>
        public static readonly HelpKeyword AutomationHelpers = HelpKeyword.FromHelpPath("automation-helpers/");
        public static readonly HelpKeyword DataAutoBinding = HelpKeyword.FromHelpPath("data-auto-binding/");
        /// <summary>
        /// DataAutoBinding and DataBinding are distinct topics: equality compares the whole
        /// absolute URL, not a prefix, so one path containing another does not make them equal.
        /// </summary>
        public static readonly HelpKeyword DataBinding = HelpKeyword.FromHelpPath("data-binding/");
        public static readonly HelpKeyword ImageEditor = HelpKeyword.FromHelpPath("image-editor/");
        public static readonly HelpKeyword InstrumentationWizard = HelpKeyword.FromHelpPath("instrumentation-wizard/");
        public static readonly HelpKeyword InstrumentationWizardAndroid = HelpKeyword.FromHelpPath("instrumentation-wizard-android/");
        /// <summary>
        /// The Latest variants are separate fields with their own paths, and they share no instance
        /// or state with the variants that lack that suffix.
        /// </summary>
        public static readonly HelpKeyword InstrumentationWizardAndroidLatest = HelpKeyword.FromHelpPath("instrumentation-wizard-android-latest/");
        public static readonly HelpKeyword InstrumentationWizardIos = HelpKeyword.FromHelpPath("instrumentation-wizard-ios/");
        public static readonly HelpKeyword InstrumentationWizardIosLatest = HelpKeyword.FromHelpPath("instrumentation-wizard-ios-latest/");
        /// <summary>
        /// HelpKeyword equality ignores case, so a new path that differs from an existing one only
        /// in letter case would produce a keyword equal to that one, with the same hash code. All
        /// paths here are lower case and distinct.
        /// </summary>
        public static readonly HelpKeyword LimitationAdobeTesting = HelpKeyword.FromHelpPath("limitation-adobe-testing/");
        public static readonly HelpKeyword LimitationAndroidEmulator = HelpKeyword.FromHelpPath("limitation-android-emulator/");
        public static readonly HelpKeyword LimitationBrowser = HelpKeyword.FromHelpPath("limitation-browser/");
        public static readonly HelpKeyword LimitationCefTesting = HelpKeyword.FromHelpPath("limitation-cef-testing/");
        public static readonly HelpKeyword LimitationChrome = HelpKeyword.FromHelpPath("limitation-chrome/");
        public static readonly HelpKeyword LimitationDWM = HelpKeyword.FromHelpPath("limitation-dwm/");
        public static readonly HelpKeyword LimitationFirefox = HelpKeyword.FromHelpPath("limitation-firefox/");
        public static readonly HelpKeyword LimitationFlashFlexTesting = HelpKeyword.FromHelpPath("limitation-flash-flex-testing/");
        public static readonly HelpKeyword LimitationGeneral = HelpKeyword.FromHelpPath("limitation-general/");
        public static readonly HelpKeyword LimitationQtTesting = HelpKeyword.FromHelpPath("limitation-qt-testing/");
        public static readonly HelpKeyword LimitationSAP = HelpKeyword.FromHelpPath("limitation-sap/");
        public static readonly HelpKeyword LimitationSystemRequirements = HelpKeyword.FromHelpPath("limitation-system-requirements/");
        public static readonly HelpKeyword LimitationWinForms = HelpKeyword.FromHelpPath("limitation-win-forms/");
        public static readonly HelpKeyword MagicMerger = HelpKeyword.FromHelpPath("magic-merger/");
        public static readonly HelpKeyword MobileBetaTesting = HelpKeyword.FromHelpPath("mobile-beta-testing/");
        public static readonly HelpKeyword MobileConnection = HelpKeyword.FromHelpPath("mobile-connection/");
        public static readonly HelpKeyword MobileDevicePrep = HelpKeyword.FromHelpPath("mobile-device-prep/");
        public static readonly HelpKeyword MobileTesting = HelpKeyword.FromHelpPath("mobile-testing/");
        public static readonly HelpKeyword MobileTestingVersioning = HelpKeyword.FromHelpPath("mobile-testing-versioning/");
        /// <summary>
        /// Each path is written as the topic's name, with words joined by hyphens and a trailing
        /// slash, following the same form as every other entry here.
        /// </summary>
        public static readonly HelpKeyword RanorexActionsList = HelpKeyword.FromHelpPath("ranorex-actions-list/");
        public static readonly HelpKeyword RanorexInstallAFloatingLicense = HelpKeyword.FromHelpPath("ranorex-install-a-floating-license/");
        public static readonly HelpKeyword RanorexLicensing = HelpKeyword.FromHelpPath("ranorex-licensing/");
        public static readonly HelpKeyword RanorexPluginSettings = HelpKeyword.FromHelpPath("ranorex-plugin-settings/");
        public static readonly HelpKeyword RanorexRecorder = HelpKeyword.FromHelpPath("ranorex-recorder/");
        public static readonly HelpKeyword RanorexRepositoryCleanup = HelpKeyword.FromHelpPath("ranorex-repository-cleanup/");
        public static readonly HelpKeyword RanorexRepositoryRepoItems = HelpKeyword.FromHelpPath("ranorex-repository-repo-items/");
        public static readonly HelpKeyword RanorexSettings = HelpKeyword.FromHelpPath("ranorex-settings/");
        public static readonly HelpKeyword RanorexStudioLayout = HelpKeyword.FromHelpPath("ranorex-studio-layout/");
        public static readonly HelpKeyword RanorexTestSuite = HelpKeyword.FromHelpPath("ranorex-test-suite/");
        public static readonly HelpKeyword RanorexTestSuiteRunningTests = HelpKeyword.FromHelpPath("ranorex-test-suite-running-tests/");
        public static readonly HelpKeyword RanorexTestSuiteStructure = HelpKeyword.FromHelpPath("ranorex-test-suite-structure/");
        public static readonly HelpKeyword RanorexVariables = HelpKeyword.FromHelpPath("ranorex-variables/");
        public static readonly HelpKeyword RanorexWhitelist = HelpKeyword.FromHelpPath("ranorex-whitelist/");
        /// <summary>
        /// These fields hold references, so code that compares keywords should use Equals rather
        /// than reference identity whenever a keyword may also come from
        /// HelpKeyword.FromAbsoluteUrl with the same URL.
        /// </summary>
        public static readonly HelpKeyword SeleniumWebDriverIntegration = HelpKeyword.FromHelpPath("selenium-web-driver-integration/");
        public static readonly HelpKeyword SourceControlWizardHelp = HelpKeyword.FromHelpPath("source-control-wizard-help/");
        public static readonly HelpKeyword TestRailIntegration = HelpKeyword.FromHelpPath("test-rail-integration/");
        public static readonly HelpKeyword UserCodeLibrary = HelpKeyword.FromHelpPath("user-code-library/");
        public static readonly HelpKeyword WizardCreateMobileTests = HelpKeyword.FromHelpPath("wizard-create-mobile-tests/");
        public static readonly HelpKeyword WizardCreateYourMobileTest = HelpKeyword.FromHelpPath("wizard-create-your-mobile-test/");
        /// <summary>
        /// A new topic is added as one more field in the same form. A null path would yield
        /// HelpBaseUrl itself, because FromHelpPath substitutes an empty string for null.
        /// </summary>
        public static readonly HelpKeyword WizardInstrumentingDevicesInRanorexStudio = HelpKeyword.FromHelpPath("wizard-instrumenting-devices-in-ranorex-studio/");
    }
}
