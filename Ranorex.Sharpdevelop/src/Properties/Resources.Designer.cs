namespace Ranorex.Sharpdevelop.Properties {
    using System;


    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Ranorex.Sharpdevelop.Properties.Resources", typeof(Resources).Assembly);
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

        internal static string ErrorCreateNewId1A {
            get {
                return ResourceManager.GetString("ErrorCreateNewId1A", resourceCulture);
            }
        }

        internal static string ErrorFailedToFindParent2A {
            get {
                return ResourceManager.GetString("ErrorFailedToFindParent2A", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap Icon_Warning_48 {
            get {
                object obj = ResourceManager.GetObject("Icon_Warning_48", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static string IntercomPageUrl {
            get {
                return ResourceManager.GetString("IntercomPageUrl", resourceCulture);
            }
        }

        internal static string TutorialLanguageRoute {
            get {
                return ResourceManager.GetString("TutorialLanguageRoute", resourceCulture);
            }
        }
    }
}
