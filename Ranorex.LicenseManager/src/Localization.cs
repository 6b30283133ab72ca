/*
 * Exposes the license manager's localized user-interface strings as static read-only properties.
 * Each property reads one named entry from the "Ranorex.LicenseManager.Localization" resources
 * through a single shared ResourceManager that is created on first use. Every lookup passes the
 * culture held in Culture. While Culture is null, the thread's current UI culture decides the
 * language, so callers only need to set Culture to force a specific language. The class holds no
 * instance state.
 */
namespace Ranorex.LicenseManager
{
    /// <summary>
    /// Provides strongly typed access to various strings inside the Ranorex.LicenseManager assembly.
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    internal class Localization {
        
        /// <summary>
        /// Stays null until the ResourceManager getter is first read, then holds the one instance
        /// that every string property reuses.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Null by default and passed unchanged to every GetString call, where null means the
        /// calling thread's CurrentUICulture is used.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// The body is empty because every member is static, so an instance carries nothing.
        /// </summary>
        internal Localization() {
        }

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The manager is built only while the cached field is null, so later reads return
                // the same object and its loaded resource sets.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the embedded resource's full name in this assembly,
                    // and satellite assemblies for other cultures are located relative to that
                    // assembly; a mismatch makes every lookup fail with
                    // MissingManifestResourceException.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ranorex.LicenseManager.Localization", typeof(Localization).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                // The value applies only to lookups made after the assignment, and strings callers
                // already fetched keep their old language; assigning null returns to following the
                // thread's UI culture.
                resourceCulture = value;
            }
        }

        internal static string ConfirmLicenseUninstallMessage2A {
            get {
                // GetString searches the requested culture, then its parent cultures, and finally
                // the neutral resources, returning null if the key exists in none of them.
                return ResourceManager.GetString("ConfirmLicenseUninstallMessage2A", resourceCulture);
            }
        }
        
        internal static string ConfirmLicenseUninstallTitle {
            get {
                return ResourceManager.GetString("ConfirmLicenseUninstallTitle", resourceCulture);
            }
        }
        
        internal static string InvalidatedLicenseErrorMessage {
            get {
                return ResourceManager.GetString("InvalidatedLicenseErrorMessage", resourceCulture);
            }
        }
        
        internal static string InvalidatedLicenseErrorTitle {
            get {
                return ResourceManager.GetString("InvalidatedLicenseErrorTitle", resourceCulture);
            }
        }
        
        internal static string InvalidationOfOldLicenseTitle {
            get {
                return ResourceManager.GetString("InvalidationOfOldLicenseTitle", resourceCulture);
            }
        }
        
        internal static string LicenseManagerTitle {
            get {
                return ResourceManager.GetString("LicenseManagerTitle", resourceCulture);
            }
        }
        
        internal static string LoadLicensesErrorMessage1A {
            get {
                return ResourceManager.GetString("LoadLicensesErrorMessage1A", resourceCulture);
            }
        }
        
        internal static string LoadLicensesTitle {
            get {
                return ResourceManager.GetString("LoadLicensesTitle", resourceCulture);
            }
        }
        
        internal static string PostInvalidationOfOldLicense {
            get {
                return ResourceManager.GetString("PostInvalidationOfOldLicense", resourceCulture);
            }
        }
        
        internal static string PreInvalidationOfOldLicense {
            get {
                return ResourceManager.GetString("PreInvalidationOfOldLicense", resourceCulture);
            }
        }
        
        internal static string RenewLicenseErrorMessage {
            get {
                return ResourceManager.GetString("RenewLicenseErrorMessage", resourceCulture);
            }
        }
        
        internal static string ServiceLogSaveError1A {
            get {
                return ResourceManager.GetString("ServiceLogSaveError1A", resourceCulture);
            }
        }
        
        internal static string TextBoxKeysInfoText {
            get {
                return ResourceManager.GetString("TextBoxKeysInfoText", resourceCulture);
            }
        }
        
        internal static string TransferConnectionFailed {
            get {
                return ResourceManager.GetString("TransferConnectionFailed", resourceCulture);
            }
        }
        
        internal static string UninstallErrorMessage2A {
            get {
                return ResourceManager.GetString("UninstallErrorMessage2A", resourceCulture);
            }
        }
        
        internal static string UninstallSuccessfulMessage1A {
            get {
                return ResourceManager.GetString("UninstallSuccessfulMessage1A", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each getter repeats this pattern with its own key literal, so renaming an entry in the
        /// resource file also means updating the matching string here, or that property will return
        /// null.
        /// </summary>
        internal static string UninstallSuccessfulTitle {
            get {
                return ResourceManager.GetString("UninstallSuccessfulTitle", resourceCulture);
            }
        }
    }
}
