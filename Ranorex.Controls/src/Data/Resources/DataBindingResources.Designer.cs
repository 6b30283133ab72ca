namespace Ranorex.Controls.Data.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class DataBindingResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal DataBindingResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ranorex.Controls.Data.Resources.DataBindingResources", typeof(DataBindingResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AddCodeVariables {
            get {
                return ResourceManager.GetString("AddCodeVariables", resourceCulture);
            }
        }
        
        public static string AddColumnText {
            get {
                return ResourceManager.GetString("AddColumnText", resourceCulture);
            }
        }
        
        public static string AddRowText {
            get {
                return ResourceManager.GetString("AddRowText", resourceCulture);
            }
        }
        
        public static string AutoBindButton {
            get {
                return ResourceManager.GetString("AutoBindButton", resourceCulture);
            }
        }
        
        public static string BindingHeader {
            get {
                return ResourceManager.GetString("BindingHeader", resourceCulture);
            }
        }
        
        public static string ConstantValue {
            get {
                return ResourceManager.GetString("ConstantValue", resourceCulture);
            }
        }
        
        public static string ConstantValueHeader {
            get {
                return ResourceManager.GetString("ConstantValueHeader", resourceCulture);
            }
        }
        
        public static string DataBindingHeader {
            get {
                return ResourceManager.GetString("DataBindingHeader", resourceCulture);
            }
        }
        
        public static string DefaultValueHeader {
            get {
                return ResourceManager.GetString("DefaultValueHeader", resourceCulture);
            }
        }
        
        public static string EditDBButton {
            get {
                return ResourceManager.GetString("EditDBButton", resourceCulture);
            }
        }
        
        public static string EmptySelectNode {
            get {
                return ResourceManager.GetString("EmptySelectNode", resourceCulture);
            }
        }
        
        public static string GlobalParam {
            get {
                return ResourceManager.GetString("GlobalParam", resourceCulture);
            }
        }
        
        public static string GroupVariable {
            get {
                return ResourceManager.GetString("GroupVariable", resourceCulture);
            }
        }
        
        public static string GroupVariablesHeader {
            get {
                return ResourceManager.GetString("GroupVariablesHeader", resourceCulture);
            }
        }
        
        public static string ModuleVariablesHeader {
            get {
                return ResourceManager.GetString("ModuleVariablesHeader", resourceCulture);
            }
        }
        
        public static string NameHeader {
            get {
                return ResourceManager.GetString("NameHeader", resourceCulture);
            }
        }
        
        public static string NoDataSource {
            get {
                return ResourceManager.GetString("NoDataSource", resourceCulture);
            }
        }
        
        public static string Parameter {
            get {
                return ResourceManager.GetString("Parameter", resourceCulture);
            }
        }
        
        public static string ParametersHeader {
            get {
                return ResourceManager.GetString("ParametersHeader", resourceCulture);
            }
        }
        
        public static string RecNotInUseInfo {
            get {
                return ResourceManager.GetString("RecNotInUseInfo", resourceCulture);
            }
        }
        
        public static string SearchAll {
            get {
                return ResourceManager.GetString("SearchAll", resourceCulture);
            }
        }
        
        public static string SearchBound {
            get {
                return ResourceManager.GetString("SearchBound", resourceCulture);
            }
        }
        
        public static string SearchUnbound {
            get {
                return ResourceManager.GetString("SearchUnbound", resourceCulture);
            }
        }
        
        public static string SearchWatermark {
            get {
                return ResourceManager.GetString("SearchWatermark", resourceCulture);
            }
        }
        
        public static string SelectionHeader {
            get {
                return ResourceManager.GetString("SelectionHeader", resourceCulture);
            }
        }
        
        public static string Unbound {
            get {
                return ResourceManager.GetString("Unbound", resourceCulture);
            }
        }
        
        public static string Unused {
            get {
                return ResourceManager.GetString("Unused", resourceCulture);
            }
        }
        
        public static string Used {
            get {
                return ResourceManager.GetString("Used", resourceCulture);
            }
        }
        
        public static string UsedFromRepo {
            get {
                return ResourceManager.GetString("UsedFromRepo", resourceCulture);
            }
        }
        
        public static string UsedInCode {
            get {
                return ResourceManager.GetString("UsedInCode", resourceCulture);
            }
        }
        
        public static string ValueHeader {
            get {
                return ResourceManager.GetString("ValueHeader", resourceCulture);
            }
        }
        
        public static string VariablesHeader {
            get {
                return ResourceManager.GetString("VariablesHeader", resourceCulture);
            }
        }
        
        public static string VariableStoreHeader {
            get {
                return ResourceManager.GetString("VariableStoreHeader", resourceCulture);
            }
        }
        
        public static string VariableUsedHeader {
            get {
                return ResourceManager.GetString("VariableUsedHeader", resourceCulture);
            }
        }
        
        public static string VarStatusUpdateText {
            get {
                return ResourceManager.GetString("VarStatusUpdateText", resourceCulture);
            }
        }
    }
}
