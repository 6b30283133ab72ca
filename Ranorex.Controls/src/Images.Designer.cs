namespace Ranorex.Controls {
    using System;
    
    
    /// <summary>
    ///   The bitmaps of the controls, read from Images.resx (blank placeholders of each image's size).
    /// </summary>
    internal class Images {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Images() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ranorex.Controls.Images", typeof(Images).Assembly);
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
        
        internal static System.Drawing.Bitmap Action_ChangeOrientationAction16x20 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Action_ChangeOrientationAction16x20", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Action_CloseApplication16x20 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Action_CloseApplication16x20", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Action_Delay16x20 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Action_Delay16x20", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Action_DeployAndroid16x20 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Action_DeployAndroid16x20", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Action_DeployIOS16x20 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Action_DeployIOS16x20", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Action_GetValue16x20 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Action_GetValue16x20", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Action_InvokeAction16x20 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Action_InvokeAction16x20", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Action_Keyboard16x20 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Action_Keyboard16x20", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Action_Keysequence16x20 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Action_Keysequence16x20", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Action_MobileKeypress16x20 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Action_MobileKeypress16x20", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Action_MouseAction16x20 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Action_MouseAction16x20", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Action_MouseWheelAction16x20 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Action_MouseWheelAction16x20", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Action_OpenApplication16x20 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Action_OpenApplication16x20", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Action_OpenBrowser16x20 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Action_OpenBrowser16x20", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Action_Report16x20 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Action_Report16x20", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Action_RunMobileApp16x20 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Action_RunMobileApp16x20", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Action_Screenshot16x20 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Action_Screenshot16x20", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Action_SetValue16x20 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Action_SetValue16x20", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Action_Snapshot16x20 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Action_Snapshot16x20", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Action_SwipeAction16x20 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Action_SwipeAction16x20", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Action_TouchAction16x20 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Action_TouchAction16x20", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Action_TouchActionMenu16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Action_TouchActionMenu16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Action_UserCode16x20 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Action_UserCode16x20", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Action_UserCodeMenu16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Action_UserCodeMenu16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Action_Validation16x20 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Action_Validation16x20", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Action_WaitFor16x20 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Action_WaitFor16x20", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Add16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Add16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap AddDisabled110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("AddDisabled110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap AddInactive110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("AddInactive110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap AddOver110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("AddOver110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap AdvPathEditor_AxisDescOrSelf16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("AdvPathEditor_AxisDescOrSelf16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap AdvPathEditor_AxisOptional16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("AdvPathEditor_AxisOptional16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap AdvPathEditor_NodeNameAny16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("AdvPathEditor_NodeNameAny16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap CodeModule_RunDisabled110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("CodeModule_RunDisabled110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap CodeModule_RunEndpointDisabled110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("CodeModule_RunEndpointDisabled110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap CodeModule_RunEndpointInactive110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("CodeModule_RunEndpointInactive110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap CodeModule_RunEndpointOver110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("CodeModule_RunEndpointOver110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap CodeModule_RunEndpointWithDebuggerDisabled110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("CodeModule_RunEndpointWithDebuggerDisabled110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap CodeModule_RunEndpointWithDebuggerInactive110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("CodeModule_RunEndpointWithDebuggerInactive110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap CodeModule_RunEndpointWithDebuggerOver110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("CodeModule_RunEndpointWithDebuggerOver110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap CodeModule_RunInactive110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("CodeModule_RunInactive110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap CodeModule_RunOver110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("CodeModule_RunOver110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap CodeModule_RunWithDebuggerDisabled110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("CodeModule_RunWithDebuggerDisabled110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap CodeModule_RunWithDebuggerInactive110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("CodeModule_RunWithDebuggerInactive110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap CodeModule_RunWithDebuggerOver110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("CodeModule_RunWithDebuggerOver110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Columns16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Columns16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap ConvertHint64 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ConvertHint64", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Convert_SmartFolderToTestCase16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Convert_SmartFolderToTestCase16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap CSharpFile16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("CSharpFile16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap DataBinding_DataSource16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("DataBinding_DataSource16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap DataBinding_Parameter16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("DataBinding_Parameter16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap DataBinding_Unbound16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("DataBinding_Unbound16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap DataSources_Clone16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("DataSources_Clone16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Device48 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Device48", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Error48 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Error48", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap ExpanderClosed16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ExpanderClosed16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap ExpanderClosedHover16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ExpanderClosedHover16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap ExpanderOpen16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ExpanderOpen16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap ExpanderOpenHover16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ExpanderOpenHover16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap ExpanderVertClosed16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ExpanderVertClosed16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap ExpanderVertClosedHover16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ExpanderVertClosedHover16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap ExpanderVertOpen16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ExpanderVertOpen16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap ExpanderVertOpenHover16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ExpanderVertOpenHover16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap GenericImage16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("GenericImage16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap IconCopy16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("IconCopy16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap IconCut16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("IconCut16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap IconDelete16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("IconDelete16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap IconPaste16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("IconPaste16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap IconRedo16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("IconRedo16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap IconRepoCleanup16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("IconRepoCleanup16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap IconRepository16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("IconRepository16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap IconSearch16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("IconSearch16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap IconTracker16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("IconTracker16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap IconUndo16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("IconUndo16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap IconVBNetFile16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("IconVBNetFile16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Info12 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Info12", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Info16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Info16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Info48 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Info48", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap InfoGray16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("InfoGray16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap InfoGray24 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("InfoGray24", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap InstrumentationWizard_JavaWarning48 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("InstrumentationWizard_JavaWarning48", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap InstrumentationWizard_Restart48 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("InstrumentationWizard_Restart48", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap InstrumentationWizard_RxLogo159x420 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("InstrumentationWizard_RxLogo159x420", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap License_IsConfigured16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("License_IsConfigured16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap License_NotConfigured16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("License_NotConfigured16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap LoadAnimatedIcon16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("LoadAnimatedIcon16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Logo80x24 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Logo80x24", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap MaintenanceMode_Banner124x60 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("MaintenanceMode_Banner124x60", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap MaintenanceMode_IconElementNotFound48 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("MaintenanceMode_IconElementNotFound48", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap ManageDataSourcesDisabled135x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ManageDataSourcesDisabled135x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap ManageDataSourcesInactive135x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ManageDataSourcesInactive135x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap ManageDataSourcesOver135x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ManageDataSourcesOver135x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap MobileAndroid16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("MobileAndroid16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap MobileApple16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("MobileApple16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap MobileDevice16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("MobileDevice16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap MobileDeviceAndroid48 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("MobileDeviceAndroid48", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap MobileDeviceiOS48 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("MobileDeviceiOS48", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap MobileDisable16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("MobileDisable16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap MobileEnable16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("MobileEnable16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap MobileRecording_ChooseMobile200x82 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("MobileRecording_ChooseMobile200x82", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap MobileRecording_Icon16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("MobileRecording_Icon16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap ModuleGroup16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ModuleGroup16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap ModuleGroup_Folder16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ModuleGroup_Folder16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Notification36 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Notification36", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Onboarding_Chrome32 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Onboarding_Chrome32", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Onboarding_Chromium32 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Onboarding_Chromium32", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Onboarding_Edge32 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Onboarding_Edge32", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Onboarding_EdgeChromium32 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Onboarding_EdgeChromium32", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Onboarding_Firefox32 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Onboarding_Firefox32", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Onboarding_Ie32 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Onboarding_Ie32", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Properties16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Properties16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Propertypad_Alphabet16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Propertypad_Alphabet16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Propertypad_Categorized16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Propertypad_Categorized16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Propertypad_Pages16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Propertypad_Pages16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Record16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Record16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recorder_100Zoom16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recorder_100Zoom16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recorder_AddScreenshot16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recorder_AddScreenshot16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recorder_MoveDown16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recorder_MoveDown16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recorder_MoveUp16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recorder_MoveUp16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recorder_NewApplication16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recorder_NewApplication16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recorder_OverlayBusy16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recorder_OverlayBusy16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recorder_OverlayPause16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recorder_OverlayPause16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recorder_SourceCode16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recorder_SourceCode16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recorder_StatusError16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recorder_StatusError16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recorder_StatusOK16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recorder_StatusOK16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recorder_StatusProhibited16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recorder_StatusProhibited16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recorder_StatusRecord16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recorder_StatusRecord16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recorder_StatusWarning16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recorder_StatusWarning16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recording_AppiumIcon32 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recording_AppiumIcon32", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recording_Folder100x60 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recording_Folder100x60", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recording_Icon16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recording_Icon16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recording_MobileInfoScreen504x308 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recording_MobileInfoScreen504x308", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recording_PlayElement16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recording_PlayElement16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recording_PlayUntilHere16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recording_PlayUntilHere16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recording_RecordInactive110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recording_RecordInactive110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recording_RemoteEmptyState352x90 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recording_RemoteEmptyState352x90", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recording_RunDisabled110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recording_RunDisabled110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recording_RunEndpointDisabled110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recording_RunEndpointDisabled110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recording_RunEndpointInactive110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recording_RunEndpointInactive110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recording_RunEndpointOver110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recording_RunEndpointOver110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recording_RunEndpointWithDebuggerDisabled110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recording_RunEndpointWithDebuggerDisabled110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recording_RunEndpointWithDebuggerInactive110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recording_RunEndpointWithDebuggerInactive110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recording_RunEndpointWithDebuggerOver110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recording_RunEndpointWithDebuggerOver110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recording_RunInactive110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recording_RunInactive110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recording_RunOver110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recording_RunOver110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recording_RunWithDebuggerDisabled110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recording_RunWithDebuggerDisabled110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recording_RunWithDebuggerInactive110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recording_RunWithDebuggerInactive110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recording_RunWithDebuggerOver110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recording_RunWithDebuggerOver110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recording_Stop110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recording_Stop110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recording_StopDisabled110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recording_StopDisabled110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recording_StopOver110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recording_StopOver110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recording_TechnologyRxBrowser {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recording_TechnologyRxBrowser", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Recording_WebDriverIcon32 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Recording_WebDriverIcon32", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap ReplaceImage64 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ReplaceImage64", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Repo_New16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Repo_New16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Repo_NewItem16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Repo_NewItem16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Repo_NewRooted16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Repo_NewRooted16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Repo_Open16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Repo_Open16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Repo_RootedFolderClosed16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Repo_RootedFolderClosed16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Repo_RootedFolderOpen16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Repo_RootedFolderOpen16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Repo_Save16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Repo_Save16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Repo_SimpleFolder16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Repo_SimpleFolder16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Repo_SimpleFolderOpen16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Repo_SimpleFolderOpen16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Repo_UpdateScreenshot16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Repo_UpdateScreenshot16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Report_EmptyState96 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Report_EmptyState96", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Repository_EditInSpy81x17 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Repository_EditInSpy81x17", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Repository_JumpToRepository16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Repository_JumpToRepository16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Repository_TrackDisabled110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Repository_TrackDisabled110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Repository_TrackInactive110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Repository_TrackInactive110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Repository_TrackOver110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Repository_TrackOver110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap SaveAs16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("SaveAs16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap SettingsDisabled110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("SettingsDisabled110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap SettingsInactive110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("SettingsInactive110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap SettingsOver110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("SettingsOver110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Settings_DefaultBright16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Settings_DefaultBright16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Settings_SolutionBright16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Settings_SolutionBright16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap SourceCode16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("SourceCode16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Spy_ApplyButton16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Spy_ApplyButton16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Spy_Highlight16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Spy_Highlight16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Spy_Icon16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Spy_Icon16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Spy_RXPathEditModeExit16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Spy_RXPathEditModeExit16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Spy_Refresh16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Spy_Refresh16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Spy_SaveSnapshot16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Spy_SaveSnapshot16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Spy_TrackDisabled92x39 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Spy_TrackDisabled92x39", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Spy_TrackInactive92x39 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Spy_TrackInactive92x39", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Spy_TrackOver92x39 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Spy_TrackOver92x39", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Spy_TrackSelected92x39 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Spy_TrackSelected92x39", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap TestRail_IconSmartFolder24 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TestRail_IconSmartFolder24", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap TestRail_IconSmartFolder24_DT {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TestRail_IconSmartFolder24_DT", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap TestRail_IconTestCase24 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TestRail_IconTestCase24", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap TestRail_IconTestCase24_DT {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TestRail_IconTestCase24_DT", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap TestRail_IconTestSuite24 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TestRail_IconTestSuite24", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap TestRail_IconTestSuite24_DT {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TestRail_IconTestSuite24_DT", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap TestSuite_AddRun16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TestSuite_AddRun16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap TestSuite_ConditionalExecution16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TestSuite_ConditionalExecution16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap TestSuite_DataSource16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TestSuite_DataSource16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap TestSuite_Default24 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TestSuite_Default24", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap TestSuite_ExternalLink16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TestSuite_ExternalLink16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap TestSuite_RunDisabled110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TestSuite_RunDisabled110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap TestSuite_RunEndpointDisabled110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TestSuite_RunEndpointDisabled110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap TestSuite_RunEndpointInactive110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TestSuite_RunEndpointInactive110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap TestSuite_RunEndpointOver110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TestSuite_RunEndpointOver110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap TestSuite_RunEndpointWithDebuggerDisabled110x35_DT {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TestSuite_RunEndpointWithDebuggerDisabled110x35_DT", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap TestSuite_RunEndpointWithDebuggerInactive_110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TestSuite_RunEndpointWithDebuggerInactive_110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap TestSuite_RunEndpointWithDebuggerOver110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TestSuite_RunEndpointWithDebuggerOver110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap TestSuite_RunInactive110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TestSuite_RunInactive110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap TestSuite_RunOver110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TestSuite_RunOver110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap TestSuite_RunWithDebuggerDisabled110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TestSuite_RunWithDebuggerDisabled110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap TestSuite_RunWithDebuggerInactive110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TestSuite_RunWithDebuggerInactive110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap TestSuite_RunWithDebuggerOver110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TestSuite_RunWithDebuggerOver110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap TestSuite_SmartFolder16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TestSuite_SmartFolder16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap TestSuite_SmartFolder24 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TestSuite_SmartFolder24", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap TestSuite_TestCase16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TestSuite_TestCase16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap TestSuite_TestCase24 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TestSuite_TestCase24", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap TopAccentBackground4000x40 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TopAccentBackground4000x40", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap TopBarBackground4000x40 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TopBarBackground4000x40", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap UserCode_CollectionMethod16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("UserCode_CollectionMethod16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap UserCode_DerivedMethod16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("UserCode_DerivedMethod16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap UserCode_Library16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("UserCode_Library16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap UserCode_LocalMethod16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("UserCode_LocalMethod16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap UserCode_NewMethod16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("UserCode_NewMethod16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Variables_Icon16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Variables_Icon16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Variables_IconInUse16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Variables_IconInUse16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Variables_IconInUseFromRepo16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Variables_IconInUseFromRepo16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Variables_IconNotInUse16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Variables_IconNotInUse16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap VariablesDisabled110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("VariablesDisabled110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap VariablesInactive110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("VariablesInactive110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap VariablesOver110x35 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("VariablesOver110x35", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap WarnGray24 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("WarnGray24", resourceCulture)));
            }
        }
        internal static System.Drawing.Bitmap TestSuite_ConditionalExecution24 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TestSuite_ConditionalExecution24", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap TestSuite_ConditionalExecutionInvalid24 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TestSuite_ConditionalExecutionInvalid24", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap TestSuite_ConditionalExecutionDisabled24 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TestSuite_ConditionalExecutionDisabled24", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap DataBinding_DataIteration16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("DataBinding_DataIteration16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap DataBinding_RunIteration16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("DataBinding_RunIteration16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Warning48 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Warning48", resourceCulture)));
            }
        }
        
    }
}
