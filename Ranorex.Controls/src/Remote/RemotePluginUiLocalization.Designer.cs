#pragma warning disable 1591

namespace Ranorex.Controls.Remote {
    /// <summary>
    ///   Provides access to translated (localizable) strings.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class RemotePluginUiLocalization {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal RemotePluginUiLocalization() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ranorex.Controls.Remote.RemotePluginUiLocalization", typeof(RemotePluginUiLocalization).Assembly);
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
        ///   Add {0}.
        /// </summary>
        public static string AddEndpoint {
            get {
                return ResourceManager.GetString("AddEndpoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Add end point
        /// </summary>
        public static string AddEndpointViewPageTitle {
            get {
                return ResourceManager.GetString("AddEndpointViewPageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Add another end point
        /// </summary>
        public static string BtAddAnotherEndpoint {
            get {
                return ResourceManager.GetString("BtAddAnotherEndpoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Add end point
        /// </summary>
        public static string BtAddEndpoint {
            get {
                return ResourceManager.GetString("BtAddEndpoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Back
        /// </summary>
        public static string BtBackText {
            get {
                return ResourceManager.GetString("BtBackText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Finish setup
        /// </summary>
        public static string BtFinishSetup {
            get {
                return ResourceManager.GetString("BtFinishSetup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Install one of the technology plugins
        /// </summary>
        public static string ChooseTechnologyStep {
            get {
                return ResourceManager.GetString("ChooseTechnologyStep", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Delete
        /// </summary>
        public static string CtxMenuDelete {
            get {
                return ResourceManager.GetString("CtxMenuDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Disable
        /// </summary>
        public static string CtxMenuDisable {
            get {
                return ResourceManager.GetString("CtxMenuDisable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Edit
        /// </summary>
        public static string CtxMenuEdit {
            get {
                return ResourceManager.GetString("CtxMenuEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Enable
        /// </summary>
        public static string CtxMenuEnable {
            get {
                return ResourceManager.GetString("CtxMenuEnable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Replace local element items of this node with contents of element tree of remote node
        /// </summary>
        public static string CtxMenuSetAsAutomationRoot {
            get {
                return ResourceManager.GetString("CtxMenuSetAsAutomationRoot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   View details
        /// </summary>
        public static string CtxMenuViewDetails {
            get {
                return ResourceManager.GetString("CtxMenuViewDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Edit details
        /// </summary>
        public static string EditDetailsHeader {
            get {
                return ResourceManager.GetString("EditDetailsHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   View details
        /// </summary>
        public static string EndpointDetailsViewPageTitle {
            get {
                return ResourceManager.GetString("EndpointDetailsViewPageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Endpoint info is invalid, see log for details
        /// </summary>
        public static string EndpointInfoIsInvalid {
            get {
                return ResourceManager.GetString("EndpointInfoIsInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Remote endpoints
        /// </summary>
        public static string EndpointsViewPageTitle {
            get {
                return ResourceManager.GetString("EndpointsViewPageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Further steps
        /// </summary>
        public static string HeaderFurtherSteps {
            get {
                return ResourceManager.GetString("HeaderFurtherSteps", resourceCulture);
            }
        }
        
        /// <summary>
        ///   item
        /// </summary>
        public static string ItemLabel {
            get {
                return ResourceManager.GetString("ItemLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   items
        /// </summary>
        public static string ItemsLabel {
            get {
                return ResourceManager.GetString("ItemsLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   End point already exists with settings &apos;{0}&apos;.
        /// </summary>
        public static string LabelEndpointExistsAdded {
            get {
                return ResourceManager.GetString("LabelEndpointExistsAdded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   End point &apos;{0}&apos; added successfully.
        /// </summary>
        public static string LabelEndpointSuccesfullyAdded {
            get {
                return ResourceManager.GetString("LabelEndpointSuccesfullyAdded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   End point &apos;{0}&apos; added, but remote service update has failed.
        /// </summary>
        public static string LabelEndpointWarnServiceUpdateFailed {
            get {
                return ResourceManager.GetString("LabelEndpointWarnServiceUpdateFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   More about mobile testing
        /// </summary>
        public static string MoreAboutMobileTesting {
            get {
                return ResourceManager.GetString("MoreAboutMobileTesting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   More about Web Driver
        /// </summary>
        public static string MoreAboutWebDriver {
            get {
                return ResourceManager.GetString("MoreAboutWebDriver", resourceCulture);
            }
        }
        
        /// <summary>
        ///   No end points added yet
        /// </summary>
        public static string NoEndpointsAdded {
            get {
                return ResourceManager.GetString("NoEndpointsAdded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Install and run the Ranorex Remote Server on the device
        ///for detailed information see:
        /// </summary>
        public static string PrepareMobileDeviceStep1A {
            get {
                return ResourceManager.GetString("PrepareMobileDeviceStep1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Make sure your Selenium Web Driver is listening 
        ///
        ///for detailed information see:
        /// </summary>
        public static string PrepareWebDriverEnpointStep {
            get {
                return ResourceManager.GetString("PrepareWebDriverEnpointStep", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search endpoints
        /// </summary>
        public static string SearchEndpoints {
            get {
                return ResourceManager.GetString("SearchEndpoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Switch action
        /// </summary>
        public static string TooltipActionButton {
            get {
                return ResourceManager.GetString("TooltipActionButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Set as host
        /// </summary>
        public static string TooltipIsSetAsHost {
            get {
                return ResourceManager.GetString("TooltipIsSetAsHost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Refresh contents
        /// </summary>
        public static string TooltipRefreshButton {
            get {
                return ResourceManager.GetString("TooltipRefreshButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Switch host
        /// </summary>
        public static string TooltipSwitchHost {
            get {
                return ResourceManager.GetString("TooltipSwitchHost", resourceCulture);
            }
        }
    }
}
