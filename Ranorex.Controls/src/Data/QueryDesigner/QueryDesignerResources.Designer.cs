namespace Ranorex.Controls.Data.QueryDesigner {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal partial class QueryDesignerResources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal QueryDesignerResources() {
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ranorex.Controls.Data.QueryDesigner.QueryDesignerResources", typeof(QueryDesignerResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ConfirmClear {
            get {
                return ResourceManager.GetString("ConfirmClear", resourceCulture);
            }
        }
        
        internal static string ErrConnectionString {
            get {
                return ResourceManager.GetString("ErrConnectionString", resourceCulture);
            }
        }
        
        internal static string ErrDataLinks {
            get {
                return ResourceManager.GetString("ErrDataLinks", resourceCulture);
            }
        }
        
        internal static string ErrGettingData {
            get {
                return ResourceManager.GetString("ErrGettingData", resourceCulture);
            }
        }
        
        internal static string QDConnectionMessage {
            get {
                return ResourceManager.GetString("QDConnectionMessage", resourceCulture);
            }
        }
        
        internal static string QueryDesigner {
            get {
                return ResourceManager.GetString("QueryDesigner", resourceCulture);
            }
        }
        
        internal static string SqlCheckFailed {
            get {
                return ResourceManager.GetString("SqlCheckFailed", resourceCulture);
            }
        }
        
        internal static string SqlCheckSucceeded {
            get {
                return ResourceManager.GetString("SqlCheckSucceeded", resourceCulture);
            }
        }
        
        internal static string StoredProcedures {
            get {
                return ResourceManager.GetString("StoredProcedures", resourceCulture);
            }
        }
        
        internal static string Tables {
            get {
                return ResourceManager.GetString("Tables", resourceCulture);
            }
        }
        
        internal static string Views {
            get {
                return ResourceManager.GetString("Views", resourceCulture);
            }
        }
    }
}
