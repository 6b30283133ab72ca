namespace Ranorex.Integrations.TestRail.Core.Resources {
    using System.Windows.Media;
    
    /// <summary>
    ///   The texts and icons of the TestRail views.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ranorex.Integrations.TestRail.Core.Resources.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Added test cases.
        /// </summary>
        public static string AddedTestCases {
            get {
                return ResourceManager.GetString("AddedTestCases", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password or API key.
        /// </summary>
        public static string ApiKeyCaption {
            get {
                return ResourceManager.GetString("ApiKeyCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to How to get an API key.
        /// </summary>
        public static string ApiKeyUrlHyperlinkCaption {
            get {
                return ResourceManager.GetString("ApiKeyUrlHyperlinkCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Synchronize automatically after saving.
        /// </summary>
        public static string AutomaticSyncAfterSave {
            get {
                return ResourceManager.GetString("AutomaticSyncAfterSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        public static string CancelButton_Content {
            get {
                return ResourceManager.GetString("CancelButton_Content", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close.
        /// </summary>
        public static string CloseApplicationTextBlock {
            get {
                return ResourceManager.GetString("CloseApplicationTextBlock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test suite:.
        /// </summary>
        public static string ConfigurationHelper {
            get {
                return ResourceManager.GetString("ConfigurationHelper", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open the user guide.
        /// </summary>
        public static string HelpUrlHyperlinkCaption {
            get {
                return ResourceManager.GetString("HelpUrlHyperlinkCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No changes were made..
        /// </summary>
        public static string NoChangesWereMade {
            get {
                return ResourceManager.GetString("NoChangesWereMade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The test cases are already in sync..
        /// </summary>
        public static string NoChangesWereMadeDescription {
            get {
                return ResourceManager.GetString("NoChangesWereMadeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        public static string OkButton_Content {
            get {
                return ResourceManager.GetString("OkButton_Content", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ranorex Studio.
        /// </summary>
        public static string RanorexStudio {
            get {
                return ResourceManager.GetString("RanorexStudio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Removed test cases.
        /// </summary>
        public static string RemovedTestCases {
            get {
                return ResourceManager.GetString("RemovedTestCases", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save credentials.
        /// </summary>
        public static string SaveCredentialsPersistently {
            get {
                return ResourceManager.GetString("SaveCredentialsPersistently", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select test run.
        /// </summary>
        public static string SelectTestConfigurations {
            get {
                return ResourceManager.GetString("SelectTestConfigurations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Language of the new projects:.
        /// </summary>
        public static string SynchronizationWizard_Import_SelectLanguage {
            get {
                return ResourceManager.GetString("SynchronizationWizard_Import_SelectLanguage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test suites.
        /// </summary>
        public static string SynchronizationWizard_TreeTitle {
            get {
                return ResourceManager.GetString("SynchronizationWizard_TreeTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invert selection.
        /// </summary>
        public static string SynchronizationWizard_Tree_DeselectAllText {
            get {
                return ResourceManager.GetString("SynchronizationWizard_Tree_DeselectAllText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select all.
        /// </summary>
        public static string SynchronizationWizard_Tree_SelectAllText {
            get {
                return ResourceManager.GetString("SynchronizationWizard_Tree_SelectAllText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TestRail.
        /// </summary>
        public static string TestRail {
            get {
                return ResourceManager.GetString("TestRail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TestRail server.
        /// </summary>
        public static string TestRailServerCaption {
            get {
                return ResourceManager.GetString("TestRailServerCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close the wizard.
        /// </summary>
        public static string ToolTipCancelDescription {
            get {
                return ResourceManager.GetString("ToolTipCancelDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Settings.
        /// </summary>
        public static string ToolTipConfigDescription {
            get {
                return ResourceManager.GetString("ToolTipConfigDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Help.
        /// </summary>
        public static string ToolTipHelpLinkDescription {
            get {
                return ResourceManager.GetString("ToolTipHelpLinkDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Go to the next step.
        /// </summary>
        public static string ToolTipNextDescription {
            get {
                return ResourceManager.GetString("ToolTipNextDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close.
        /// </summary>
        public static string ToolTipOkDescription {
            get {
                return ResourceManager.GetString("ToolTipOkDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Go back to the previous step.
        /// </summary>
        public static string ToolTipPreviousDescription {
            get {
                return ResourceManager.GetString("ToolTipPreviousDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Updated test cases.
        /// </summary>
        public static string UpdatedTestCases {
            get {
                return ResourceManager.GetString("UpdatedTestCases", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User name.
        /// </summary>
        public static string UsernameCaption {
            get {
                return ResourceManager.GetString("UsernameCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        public static string VsSynchronizationController_OkButton_Content {
            get {
                return ResourceManager.GetString("VsSynchronizationController_OkButton_Content", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Back.
        /// </summary>
        public static string VsSynchronizationController_PreviousButton_Content {
            get {
                return ResourceManager.GetString("VsSynchronizationController_PreviousButton_Content", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Results.
        /// </summary>
        public static string VsSynchronizationController_Title_Results {
            get {
                return ResourceManager.GetString("VsSynchronizationController_Title_Results", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TestRail synchronization.
        /// </summary>
        public static string VsSynchronizationController_Title_TestRailSynchronizationTool {
            get {
                return ResourceManager.GetString("VsSynchronizationController_Title_TestRailSynchronizationTool", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sign in to your TestRail server to start..
        /// </summary>
        public static string VsSynchronizationController_WelcomePage_Setup_Description {
            get {
                return ResourceManager.GetString("VsSynchronizationController_WelcomePage_Setup_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import test cases from TestRail or export your test suites to TestRail..
        /// </summary>
        public static string VsSynchronizationController_WelcomePage_Sync_Description {
            get {
                return ResourceManager.GetString("VsSynchronizationController_WelcomePage_Sync_Description", resourceCulture);
            }
        }
        
        public static Brush Background_Style3 {
            get {
                return (Brush)new BrushConverter().ConvertFromString(ResourceManager.GetString("Background_Style3", resourceCulture));
            }
        }
        
        public static byte[] Help_Icon {
            get {
                return ((byte[])(ResourceManager.GetObject("Help_Icon", resourceCulture)));
            }
        }
        
        public static byte[] Settings_Icon {
            get {
                return ((byte[])(ResourceManager.GetObject("Settings_Icon", resourceCulture)));
            }
        }
        
        public static byte[] Url_and_Link_Icon {
            get {
                return ((byte[])(ResourceManager.GetObject("Url_and_Link_Icon", resourceCulture)));
            }
        }
        
        public static byte[] Warning_and_Error_Icon {
            get {
                return ((byte[])(ResourceManager.GetObject("Warning_and_Error_Icon", resourceCulture)));
            }
        }
    }
}
