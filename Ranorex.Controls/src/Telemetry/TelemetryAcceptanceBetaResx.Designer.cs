namespace Ranorex.Controls.Telemetry {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class TelemetryAcceptanceBetaResx {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal TelemetryAcceptanceBetaResx() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ranorex.Controls.Telemetry.TelemetryAcceptanceBetaResx", typeof(TelemetryAcceptanceBetaResx).Assembly);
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
        ///   Looks up the localized accept button text.
        /// </summary>
        public static string ButtonTextAccept {
            get {
                return ResourceManager.GetString("ButtonTextAccept", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized decline button text.
        /// </summary>
        public static string ButtonTextDecline {
            get {
                return ResourceManager.GetString("ButtonTextDecline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized headline.
        /// </summary>
        public static string Headline {
            get {
                return ResourceManager.GetString("Headline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized link text for more information.
        /// </summary>
        public static string MoreInfo {
            get {
                return ResourceManager.GetString("MoreInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized first text line.
        /// </summary>
        public static string TextLine1 {
            get {
                return ResourceManager.GetString("TextLine1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized second text line.
        /// </summary>
        public static string TextLine2 {
            get {
                return ResourceManager.GetString("TextLine2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized third text line.
        /// </summary>
        public static string TextLine3 {
            get {
                return ResourceManager.GetString("TextLine3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized window title.
        /// </summary>
        public static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
    }
}
