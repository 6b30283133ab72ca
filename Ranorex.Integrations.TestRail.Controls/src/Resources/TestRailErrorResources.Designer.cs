namespace Ranorex.Integrations.TestRail.Controls.Resources {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen Sie dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class TestRailErrorResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TestRailErrorResources() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ranorex.Integrations.TestRail.Controls.Resources.TestRailErrorResources", typeof(TestRailErrorResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TestRail - Case id mapping error ähnelt.
        /// </summary>
        public static string CaseIdMappingErrorCaption {
            get {
                return ResourceManager.GetString("CaseIdMappingErrorCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Synchronization of test results between Ranorex Studio and TestRail was not successful:
        ///{0} may be associated with multiple case ids, please check your configurations ähnelt.
        /// </summary>
        public static string CaseIdMappingErrorMessage {
            get {
                return ResourceManager.GetString("CaseIdMappingErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Not Specified ähnelt.
        /// </summary>
        public static string CaseIdNotSpecified {
            get {
                return ResourceManager.GetString("CaseIdNotSpecified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Communication error ähnelt.
        /// </summary>
        public static string CommunicationErrorCaption {
            get {
                return ResourceManager.GetString("CommunicationErrorCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TestRail - Communication error (#1A) ähnelt.
        /// </summary>
        public static string CommunicationErrorCaption1A {
            get {
                return ResourceManager.GetString("CommunicationErrorCaption1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Synchronization of test results between Ranorex Studio and TestRail was not successful:
        ///
        ///Error during communication with  ähnelt.
        /// </summary>
        public static string CommunicationErrorMessage {
            get {
                return ResourceManager.GetString("CommunicationErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Error: Empty credentials ähnelt.
        /// </summary>
        public static string ErrorEmptyCredentials {
            get {
                return ResourceManager.GetString("ErrorEmptyCredentials", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Update Now ähnelt.
        /// </summary>
        public static string ErrorOverlayButtonContent {
            get {
                return ResourceManager.GetString("ErrorOverlayButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Error: Unknown ähnelt.
        /// </summary>
        public static string ErrorUnknown {
            get {
                return ResourceManager.GetString("ErrorUnknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TestRail - Error (#1A) ähnelt.
        /// </summary>
        public static string ErrorViewModelBaseCaption1A {
            get {
                return ResourceManager.GetString("ErrorViewModelBaseCaption1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TestRail - Unexpected API error (Server returned: {0}) ähnelt.
        /// </summary>
        public static string HttpErrorCaption {
            get {
                return ResourceManager.GetString("HttpErrorCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No RanoreX Solution is open ähnelt.
        /// </summary>
        public static string NoOpenRanorexSolutionFound {
            get {
                return ResourceManager.GetString("NoOpenRanorexSolutionFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Suggested project types: ähnelt.
        /// </summary>
        public static string RanorexSuggestedProjectType {
            get {
                return ResourceManager.GetString("RanorexSuggestedProjectType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TestRail -  Test run id error ähnelt.
        /// </summary>
        public static string RunIdErrorCaption {
            get {
                return ResourceManager.GetString("RunIdErrorCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Synchronization of test results between Ranorex Studio and TestRail was not successful:
        ///{0} may be associated with multiple Run Ids, please check your configurations ähnelt.
        /// </summary>
        public static string RunIdErrorMessage {
            get {
                return ResourceManager.GetString("RunIdErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Not Specified ähnelt.
        /// </summary>
        public static string RunIdNotSpecified {
            get {
                return ResourceManager.GetString("RunIdNotSpecified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Synchronization cancelled because the same Test Suite is available in different
        ///projects on TestRail. To avoid conflicts please rename or delete the Suite in one of the projects and try again.
        ///Conflicting project names: {0} ähnelt.
        /// </summary>
        public static string SingleSuiteError {
            get {
                return ResourceManager.GetString("SingleSuiteError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die One or more suites with the same name have been found in two different projects on TestRail: {0}. To avoid issues, rename or delete the suites, or ensure each suite with the same name is within a specific baseline. ähnelt.
        /// </summary>
        public static string SingleSuiteWarning {
            get {
                return ResourceManager.GetString("SingleSuiteWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Synchronization cancelled because the same Test Suite with the same Baseline is
        ///available in different projects on TestRail. To avoid conflicts please rename or change the Baseline of the Suite in one of
        ///the projects and try again. Conflicting project names: {0} ähnelt.
        /// </summary>
        public static string SingleSuiteWithBaselineError {
            get {
                return ResourceManager.GetString("SingleSuiteWithBaselineError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die One or more suites with the same name and baseline have been found in two different projects on TestRail: {0}. To avoid issues, rename or change the baseline of the suites. ähnelt.
        /// </summary>
        public static string SingleSuiteWithBaselineWarning {
            get {
                return ResourceManager.GetString("SingleSuiteWithBaselineWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TestRail - Synchronization error ähnelt.
        /// </summary>
        public static string SynchronizationErrorCaption {
            get {
                return ResourceManager.GetString("SynchronizationErrorCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Synchronization of test results between Ranorex Studio and TestRail was not successful ähnelt.
        /// </summary>
        public static string SynchronizationErrorMessage {
            get {
                return ResourceManager.GetString("SynchronizationErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Synchronization of test results between Ranorex Studio and TestRail was not successful:
        ///{0} ähnelt.
        /// </summary>
        public static string SynchronizationErrorMessageWithOperation {
            get {
                return ResourceManager.GetString("SynchronizationErrorMessageWithOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Please verify that the REST-API is enabled in TestRail (Administration &gt; Site Settings &gt; API). ähnelt.
        /// </summary>
        public static string UnknownApiError {
            get {
                return ResourceManager.GetString("UnknownApiError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TestRail - Unknown error ähnelt.
        /// </summary>
        public static string UnknownErrorCaption {
            get {
                return ResourceManager.GetString("UnknownErrorCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Unknown errors during TestRail Synchronization. ähnelt.
        /// </summary>
        public static string UnknownSyncError {
            get {
                return ResourceManager.GetString("UnknownSyncError", resourceCulture);
            }
        }
    }
}
