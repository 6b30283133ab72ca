namespace Ranorex.Tools.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class StringResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StringResources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ranorex.Tools.Resources.StringResources", typeof(StringResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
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
        ///   Looks up a localized string similar to No Abort hotkey is set..
        /// </summary>
        public static string NoAbortKeySetText {
            get {
                return ResourceManager.GetString("NoAbortKeySetText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Pause hotkey is set..
        /// </summary>
        public static string NoPauseKeySetText {
            get {
                return ResourceManager.GetString("NoPauseKeySetText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Press {0} to abort..
        /// </summary>
        public static string PressToAbortText1A {
            get {
                return ResourceManager.GetString("PressToAbortText1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Press {0} to pause..
        /// </summary>
        public static string PressToPauseText1A {
            get {
                return ResourceManager.GetString("PressToPauseText1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Press {0} to resume..
        /// </summary>
        public static string PressToResumeText1A {
            get {
                return ResourceManager.GetString("PressToResumeText1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Press {0} to skip..
        /// </summary>
        public static string PressToSkipText1A {
            get {
                return ResourceManager.GetString("PressToSkipText1A", resourceCulture);
            }
        }
        
        public static string RemainingTimeOfSeparator {
            get {
                return ResourceManager.GetString("RemainingTimeOfSeparator", resourceCulture);
            }
        }
        
        public static string RunTitle {
            get {
                return ResourceManager.GetString("RunTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Module runtitle ist.
        /// </summary>
        public static string RunTitleModule {
            get {
                return ResourceManager.GetString("RunTitleModule", resourceCulture);
            }
        }
        
        public static string TestCaseStatusFailed {
            get {
                return ResourceManager.GetString("TestCaseStatusFailed", resourceCulture);
            }
        }
        
        public static string TestCaseStatusIgnored {
            get {
                return ResourceManager.GetString("TestCaseStatusIgnored", resourceCulture);
            }
        }
        
        public static string TestCaseStatusSucceed {
            get {
                return ResourceManager.GetString("TestCaseStatusSucceed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die {0} / {1} ist.
        /// </summary>
        public static string TestProgress2A {
            get {
                return ResourceManager.GetString("TestProgress2A", resourceCulture);
            }
        }
        
        public static string TotalElapsed {
            get {
                return ResourceManager.GetString("TotalElapsed", resourceCulture);
            }
        }
        
        public static string TotalProgress {
            get {
                return ResourceManager.GetString("TotalProgress", resourceCulture);
            }
        }
    }
}
