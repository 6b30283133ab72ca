namespace Ranorex.Controls.Dialogs {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ConfirmationVarsDialog_Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal ConfirmationVarsDialog_Resource() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Ranorex.Controls.Dialogs.ConfirmationVarsDialog_Resource", typeof(ConfirmationVarsDialog_Resource).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The variable is bound to a repository variable. ...
        /// </summary>
        internal static string ChangeDefaultValueQuestion {
            get {
                return ResourceManager.GetString("ChangeDefaultValueQuestion");
            }
        }
    }
}
