namespace Ranorex.Libs.Util {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Localization {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Localization() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ranorex.Libs.Util.Localization", typeof(Localization).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string CannotClearExternalFlag1A {
            get {
                return ResourceManager.GetString("CannotClearExternalFlag1A", resourceCulture);
            }
        }
        
        internal static string ErrorAutoResetPropertySetOnNonReeantrantTimer {
            get {
                return ResourceManager.GetString("ErrorAutoResetPropertySetOnNonReeantrantTimer", resourceCulture);
            }
        }
        
        internal static string SystemFlagAlreadySet1A {
            get {
                return ResourceManager.GetString("SystemFlagAlreadySet1A", resourceCulture);
            }
        }
    }
}
