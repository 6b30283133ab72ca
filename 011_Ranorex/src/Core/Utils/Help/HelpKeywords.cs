namespace Ranorex.Core.Utils.Help
{
    /// <summary>
    /// The help topics Ranorex links to (online user guide).
    /// </summary>
    public static class HelpKeywords
    {
        public static readonly HelpKeyword AutomationHelpers = HelpKeyword.FromHelpPath("ranorex-studio-advanced/code-modules/automation-helpers/");
        public static readonly HelpKeyword DataAutoBinding = HelpKeyword.FromHelpPath("ranorex-studio-fundamentals/data-driven-testing/data-binding/");
        public static readonly HelpKeyword DataBinding = HelpKeyword.FromHelpPath("ranorex-studio-fundamentals/data-driven-testing/data-binding/");
        public static readonly HelpKeyword ImageEditor = HelpKeyword.FromHelpPath("ranorex-studio-advanced/image-based-automation/");
        public static readonly HelpKeyword InstrumentationWizard = HelpKeyword.FromHelpPath("ranorex-studio-advanced/instrumentation-wizard/");
        public static readonly HelpKeyword InstrumentationWizardAndroid = HelpKeyword.FromHelpPath("android-testing/instrumentation/");
        public static readonly HelpKeyword InstrumentationWizardAndroidLatest = HelpKeyword.FromHelpPath("android-testing/instrumentation/");
        public static readonly HelpKeyword InstrumentationWizardIos = HelpKeyword.FromHelpPath("ios-testing/instrumentation/");
        public static readonly HelpKeyword InstrumentationWizardIosLatest = HelpKeyword.FromHelpPath("ios-testing/instrumentation/");
        public static readonly HelpKeyword LimitationAdobeTesting = HelpKeyword.FromHelpPath("technology-instrumentation/flash-flex/");
        public static readonly HelpKeyword LimitationAndroidEmulator = HelpKeyword.FromHelpPath("android-testing/emulators/");
        public static readonly HelpKeyword LimitationBrowser = HelpKeyword.FromHelpPath("technology-instrumentation/web-browsers/");
        public static readonly HelpKeyword LimitationCefTesting = HelpKeyword.FromHelpPath("technology-instrumentation/chromium-embedded-framework/");
        public static readonly HelpKeyword LimitationChrome = HelpKeyword.FromHelpPath("technology-instrumentation/chrome/");
        public static readonly HelpKeyword LimitationDWM = HelpKeyword.FromHelpPath("technology-instrumentation/desktop-window-manager/");
        public static readonly HelpKeyword LimitationFirefox = HelpKeyword.FromHelpPath("technology-instrumentation/firefox/");
        public static readonly HelpKeyword LimitationFlashFlexTesting = HelpKeyword.FromHelpPath("technology-instrumentation/flash-flex/");
        public static readonly HelpKeyword LimitationGeneral = HelpKeyword.FromHelpPath("technology-instrumentation/");
        public static readonly HelpKeyword LimitationQtTesting = HelpKeyword.FromHelpPath("technology-instrumentation/qt/");
        public static readonly HelpKeyword LimitationSAP = HelpKeyword.FromHelpPath("technology-instrumentation/sap-gui/");
        public static readonly HelpKeyword LimitationSystemRequirements = HelpKeyword.FromHelpPath("installation-and-licensing/system-requirements/");
        public static readonly HelpKeyword LimitationWinForms = HelpKeyword.FromHelpPath("technology-instrumentation/winforms/");
        public static readonly HelpKeyword MagicMerger = HelpKeyword.FromHelpPath("ranorex-studio-advanced/version-control/magic-merger/");
        public static readonly HelpKeyword MobileBetaTesting = HelpKeyword.FromHelpPath("mobile-testing/");
        public static readonly HelpKeyword MobileConnection = HelpKeyword.FromHelpPath("mobile-testing/device-connection/");
        public static readonly HelpKeyword MobileDevicePrep = HelpKeyword.FromHelpPath("mobile-testing/device-preparation/");
        public static readonly HelpKeyword MobileTesting = HelpKeyword.FromHelpPath("mobile-testing/");
        public static readonly HelpKeyword MobileTestingVersioning = HelpKeyword.FromHelpPath("mobile-testing/versioning/");
        public static readonly HelpKeyword RanorexActionsList = HelpKeyword.FromHelpPath("ranorex-studio-fundamentals/actions/action-list/");
        public static readonly HelpKeyword RanorexInstallAFloatingLicense = HelpKeyword.FromHelpPath("installation-and-licensing/licensing/floating-licenses/");
        public static readonly HelpKeyword RanorexLicensing = HelpKeyword.FromHelpPath("installation-and-licensing/licensing/");
        public static readonly HelpKeyword RanorexPluginSettings = HelpKeyword.FromHelpPath("ranorex-studio-expert/settings/plugin-settings/");
        public static readonly HelpKeyword RanorexRecorder = HelpKeyword.FromHelpPath("ranorex-studio-fundamentals/ranorex-recorder/");
        public static readonly HelpKeyword RanorexRepositoryCleanup = HelpKeyword.FromHelpPath("ranorex-studio-fundamentals/repository/cleanup/");
        public static readonly HelpKeyword RanorexRepositoryRepoItems = HelpKeyword.FromHelpPath("ranorex-studio-fundamentals/repository/repository-items/");
        public static readonly HelpKeyword RanorexSettings = HelpKeyword.FromHelpPath("ranorex-studio-expert/settings/");
        public static readonly HelpKeyword RanorexStudioLayout = HelpKeyword.FromHelpPath("ranorex-studio-fundamentals/user-interface/");
        public static readonly HelpKeyword RanorexTestSuite = HelpKeyword.FromHelpPath("ranorex-studio-fundamentals/test-suite/");
        public static readonly HelpKeyword RanorexTestSuiteRunningTests = HelpKeyword.FromHelpPath("ranorex-studio-fundamentals/test-suite/run-tests/");
        public static readonly HelpKeyword RanorexTestSuiteStructure = HelpKeyword.FromHelpPath("ranorex-studio-fundamentals/test-suite/test-suite-structure/");
        public static readonly HelpKeyword RanorexVariables = HelpKeyword.FromHelpPath("ranorex-studio-fundamentals/data-driven-testing/variables/");
        public static readonly HelpKeyword RanorexWhitelist = HelpKeyword.FromHelpPath("ranorex-studio-expert/whitelisting/");
        public static readonly HelpKeyword SeleniumWebDriverIntegration = HelpKeyword.FromHelpPath("ranorex-studio-advanced/selenium-webdriver-integration/");
        public static readonly HelpKeyword SourceControlWizardHelp = HelpKeyword.FromHelpPath("ranorex-studio-advanced/version-control/");
        public static readonly HelpKeyword TestRailIntegration = HelpKeyword.FromHelpPath("ranorex-studio-advanced/testrail-integration/");
        public static readonly HelpKeyword UserCodeLibrary = HelpKeyword.FromHelpPath("ranorex-studio-advanced/code-modules/user-code-library/");
        public static readonly HelpKeyword WizardCreateMobileTests = HelpKeyword.FromHelpPath("mobile-testing/create-mobile-tests/");
        public static readonly HelpKeyword WizardCreateYourMobileTest = HelpKeyword.FromHelpPath("mobile-testing/create-mobile-tests/");
        public static readonly HelpKeyword WizardInstrumentingDevicesInRanorexStudio = HelpKeyword.FromHelpPath("mobile-testing/instrumentation/");
    }
}
