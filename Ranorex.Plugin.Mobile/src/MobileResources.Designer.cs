namespace Ranorex.Plugin.Mobile {
    using System;
    
    
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen Sie dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class MobileResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal MobileResources() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ranorex.Plugin.Mobile.MobileResources", typeof(MobileResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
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
        ///   Sucht eine lokalisierte Zeichenfolge, die Add New Device ähnelt.
        /// </summary>
        public static string AddDeviceManuallyTitle {
            get {
                return ResourceManager.GetString("AddDeviceManuallyTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Add New Android Device ähnelt.
        /// </summary>
        public static string AddNewAndroidDeviceNetworkText {
            get {
                return ResourceManager.GetString("AddNewAndroidDeviceNetworkText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Add New Android Device ähnelt.
        /// </summary>
        public static string AddNewAndroidDeviceText {
            get {
                return ResourceManager.GetString("AddNewAndroidDeviceText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Add New Android Device ähnelt.
        /// </summary>
        public static string AddNewAndroidDeviceUsbText {
            get {
                return ResourceManager.GetString("AddNewAndroidDeviceUsbText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Add New Android Emulator ähnelt.
        /// </summary>
        public static string AddNewAndroidEmulatorText {
            get {
                return ResourceManager.GetString("AddNewAndroidEmulatorText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Add New Device Manually ähnelt.
        /// </summary>
        public static string AddNewDeviceText {
            get {
                return ResourceManager.GetString("AddNewDeviceText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Add New iOS Device ähnelt.
        /// </summary>
        public static string AddNewIosDeviceText {
            get {
                return ResourceManager.GetString("AddNewIosDeviceText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Add new iOS Device ähnelt.
        /// </summary>
        public static string AddNewIosDeviceUsbText {
            get {
                return ResourceManager.GetString("AddNewIosDeviceUsbText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Install Ranorex Service ähnelt.
        /// </summary>
        public static string AndroidDeployServicePageTitle {
            get {
                return ResourceManager.GetString("AndroidDeployServicePageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Instrumentation tool path ähnelt.
        /// </summary>
        public static string AndroidInstrumentationConfig {
            get {
                return ResourceManager.GetString("AndroidInstrumentationConfig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Connection to device &apos;{0}&apos; closed. The application is not running or the device is locked. Adjust Ranorex camera&apos;s \&quot;Terminate Idle Application\&quot; option and/or the screensaver setting. ähnelt.
        /// </summary>
        public static string AndroidOSDeviceLocked1A {
            get {
                return ResourceManager.GetString("AndroidOSDeviceLocked1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Java (JRE) could not be found automatically. Either download and install Java manually or specify the installation path by using the &quot;AndroidRemotePlugin::InstrumentationConfig&quot; setting. ähnelt.
        /// </summary>
        public static string AndroidOSJreError {
            get {
                return ResourceManager.GetString("AndroidOSJreError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &lt;Please enter a single search term or value. You can list multiple values separated by comma&gt; ähnelt.
        /// </summary>
        public static string AndroidTextViewHintText {
            get {
                return ResourceManager.GetString("AndroidTextViewHintText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Auto Check For New Address ähnelt.
        /// </summary>
        public static string AutoCheckNewAddress {
            get {
                return ResourceManager.GetString("AutoCheckNewAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Auto Reconnect Attempts ähnelt.
        /// </summary>
        public static string AutoReconnectAttempts {
            get {
                return ResourceManager.GetString("AutoReconnectAttempts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Background_Top {
            get {
                object obj = ResourceManager.GetObject("Background_Top", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Other device ähnelt.
        /// </summary>
        public static string BtnOtherDevice {
            get {
                return ResourceManager.GetString("BtnOtherDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &amp;Cancel ähnelt.
        /// </summary>
        public static string ButtonCancel {
            get {
                return ResourceManager.GetString("ButtonCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &amp;Save ähnelt.
        /// </summary>
        public static string ButtonSave {
            get {
                return ResourceManager.GetString("ButtonSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Error ähnelt.
        /// </summary>
        public static string CapError {
            get {
                return ResourceManager.GetString("CapError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die IP Address Change ähnelt.
        /// </summary>
        public static string CapIpAddressChange {
            get {
                return ResourceManager.GetString("CapIpAddressChange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Aborted ähnelt.
        /// </summary>
        public static string ChannelState_Aborted {
            get {
                return ResourceManager.GetString("ChannelState_Aborted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die App Connected ähnelt.
        /// </summary>
        public static string ChannelState_AppConnected {
            get {
                return ResourceManager.GetString("ChannelState_AppConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Closed ähnelt.
        /// </summary>
        public static string ChannelState_Closed {
            get {
                return ResourceManager.GetString("ChannelState_Closed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Connected ähnelt.
        /// </summary>
        public static string ChannelState_Connected {
            get {
                return ResourceManager.GetString("ChannelState_Connected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Connecting ähnelt.
        /// </summary>
        public static string ChannelState_Connecting {
            get {
                return ResourceManager.GetString("ChannelState_Connecting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Device Connected ähnelt.
        /// </summary>
        public static string ChannelState_DeviceConnected {
            get {
                return ResourceManager.GetString("ChannelState_DeviceConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Error ähnelt.
        /// </summary>
        public static string ChannelState_Error {
            get {
                return ResourceManager.GetString("ChannelState_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Initialized ähnelt.
        /// </summary>
        public static string ChannelState_Initialized {
            get {
                return ResourceManager.GetString("ChannelState_Initialized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Unknown ähnelt.
        /// </summary>
        public static string ChannelState_Unknown {
            get {
                return ResourceManager.GetString("ChannelState_Unknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Deploy Application Timeout ähnelt.
        /// </summary>
        public static string DeployTimeout {
            get {
                return ResourceManager.GetString("DeployTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Accessibility Key ähnelt.
        /// </summary>
        public static string DescAccessibilityLabel {
            get {
                return ResourceManager.GetString("DescAccessibilityLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Enables you to specify an additional configuration to use for Ranorex Instrumentation tool, specific to start the Ranorex Agent.\r\n\r\nHere is a typical example of Instrumentation config which provides path for finding JRE:\r\n\r\nAndroidRemotePlugin::InstrumentationConfig=&quot;-j &apos;path to Java runtime environment installation&apos;&quot;\r\n\r\nThe typical reasons to change this instrumentation configuration value are: \r\n\r\na. Proxy disallowing download of JRE \r\nIf Ranorex Studio can not download JRE (Java Runtime Environment) an error messa [rest of string was truncated]&quot;; ähnelt.
        /// </summary>
        public static string DescAndroidInstrumentationConfig {
            get {
                return ResourceManager.GetString("DescAndroidInstrumentationConfig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Android communication plugin configuration. ähnelt.
        /// </summary>
        public static string DescAndroidRemotePlugin {
            get {
                return ResourceManager.GetString("DescAndroidRemotePlugin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Application arguments ähnelt.
        /// </summary>
        public static string DescAppArgsArg {
            get {
                return ResourceManager.GetString("DescAppArgsArg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die App channel connection established. ähnelt.
        /// </summary>
        public static string DescAppConnectionEstablished {
            get {
                return ResourceManager.GetString("DescAppConnectionEstablished", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Application name. ähnelt.
        /// </summary>
        public static string DescApplicationName {
            get {
                return ResourceManager.GetString("DescApplicationName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Application version code. ähnelt.
        /// </summary>
        public static string DescAppVersionCode {
            get {
                return ResourceManager.GetString("DescAppVersionCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Application version name. ähnelt.
        /// </summary>
        public static string DescAppVersionName {
            get {
                return ResourceManager.GetString("DescAppVersionName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Enables/disables automatic periodic check for IP address changes. ähnelt.
        /// </summary>
        public static string DescAutoCheckForNewAddress {
            get {
                return ResourceManager.GetString("DescAutoCheckForNewAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Startable applications ähnelt.
        /// </summary>
        public static string DescCloseApplicationAction {
            get {
                return ResourceManager.GetString("DescCloseApplicationAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Component ähnelt.
        /// </summary>
        public static string DescComponent {
            get {
                return ResourceManager.GetString("DescComponent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Component Selections ähnelt.
        /// </summary>
        public static string DescComponentSelections {
            get {
                return ResourceManager.GetString("DescComponentSelections", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Component Rows Count ähnelt.
        /// </summary>
        public static string DescComponentsRowCount {
            get {
                return ResourceManager.GetString("DescComponentsRowCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Connect To Device ähnelt.
        /// </summary>
        public static string DescConnectTimeout {
            get {
                return ResourceManager.GetString("DescConnectTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Return the selection string. ähnelt.
        /// </summary>
        public static string DescContactReturnArgument {
            get {
                return ResourceManager.GetString("DescContactReturnArgument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Contacts ähnelt.
        /// </summary>
        public static string DescContactsAction {
            get {
                return ResourceManager.GetString("DescContactsAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die The content description value of the searched native element. ähnelt.
        /// </summary>
        public static string DescContentDescription {
            get {
                return ResourceManager.GetString("DescContentDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Chart Content Offset X ähnelt.
        /// </summary>
        public static string DescContentOffsetX {
            get {
                return ResourceManager.GetString("DescContentOffsetX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Chart Content Offset Y ähnelt.
        /// </summary>
        public static string DescContentOffsetY {
            get {
                return ResourceManager.GetString("DescContentOffsetY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Chart Content Size X ähnelt.
        /// </summary>
        public static string DescContentSizeX {
            get {
                return ResourceManager.GetString("DescContentSizeX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Chart Content Size Y ähnelt.
        /// </summary>
        public static string DescContentSizeY {
            get {
                return ResourceManager.GetString("DescContentSizeY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Deploy Application Timeout ähnelt.
        /// </summary>
        public static string DescDeployTimeout {
            get {
                return ResourceManager.GetString("DescDeployTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Device active application info. ähnelt.
        /// </summary>
        public static string DescDeviceActiveApplication {
            get {
                return ResourceManager.GetString("DescDeviceActiveApplication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Device connection established. ähnelt.
        /// </summary>
        public static string DescDeviceConnectionEstablished {
            get {
                return ResourceManager.GetString("DescDeviceConnectionEstablished", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Device display name. ähnelt.
        /// </summary>
        public static string DescDeviceDisplayName {
            get {
                return ResourceManager.GetString("DescDeviceDisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Device identifier. ähnelt.
        /// </summary>
        public static string DescDeviceId {
            get {
                return ResourceManager.GetString("DescDeviceId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Device manufacturer. ähnelt.
        /// </summary>
        public static string DescDeviceManufacturer {
            get {
                return ResourceManager.GetString("DescDeviceManufacturer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Device name. ähnelt.
        /// </summary>
        public static string DescDeviceName {
            get {
                return ResourceManager.GetString("DescDeviceName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Device name. ähnelt.
        /// </summary>
        public static string DescDeviceNameArg {
            get {
                return ResourceManager.GetString("DescDeviceNameArg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Device Orientation Argument ähnelt.
        /// </summary>
        public static string DescDeviceOrientationArgument {
            get {
                return ResourceManager.GetString("DescDeviceOrientationArgument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die The orientation value of the native element. ähnelt.
        /// </summary>
        public static string DescDeviceOrientationAttribute {
            get {
                return ResourceManager.GetString("DescDeviceOrientationAttribute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Type of mobile device: emulator, physical device or over-the-network device. ähnelt.
        /// </summary>
        public static string DescDeviceType {
            get {
                return ResourceManager.GetString("DescDeviceType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Connect To Device ähnelt.
        /// </summary>
        public static string DescDiscoveryTimeout {
            get {
                return ResourceManager.GetString("DescDiscoveryTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Enable Android WebView Testing ähnelt.
        /// </summary>
        public static string DescEnableAndroidWebTesting {
            get {
                return ResourceManager.GetString("DescEnableAndroidWebTesting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Enable Bluetooth ähnelt.
        /// </summary>
        public static string DescEnableBluetoothAction {
            get {
                return ResourceManager.GetString("DescEnableBluetoothAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Specifies whether to turn the tool ON or OFF. ähnelt.
        /// </summary>
        public static string DescEnableBluetoothEnableArgument {
            get {
                return ResourceManager.GetString("DescEnableBluetoothEnableArgument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Enable WiFi ähnelt.
        /// </summary>
        public static string DescEnableWifiAction {
            get {
                return ResourceManager.GetString("DescEnableWifiAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Whether to enable or disable WiFi on the device. ähnelt.
        /// </summary>
        public static string DescEnableWifiEnableArgument {
            get {
                return ResourceManager.GetString("DescEnableWifiEnableArgument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die The time in milliseconds WiFi shall be disabled on the device. ähnelt.
        /// </summary>
        public static string DescEnableWifiForMillisecondsArgument {
            get {
                return ResourceManager.GetString("DescEnableWifiForMillisecondsArgument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Enables you to fetch Android screenshot to get visible areas of controls that are set to visible but located out of the current visible screen (scrollable elements). \r\n          NOTE:\r\n\r\nEnabling this option requires respective permissions on device from user that could potentially be considered a privacy related issue. \r\n\r\nAfter capturing the screenshot it is removed immediately and once a read action has been processed. Furthermore this option is a first implementation and is still experimental (see Android known issues list) therefore it might not work with star [rest of string was truncated]&quot;; ähnelt.
        /// </summary>
        public static string DescFetchAndroidOSScreenshots {
            get {
                return ResourceManager.GetString("DescFetchAndroidOSScreenshots", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fetch Startable Apps ähnelt.
        /// </summary>
        public static string DescFetchStartableAppsAction {
            get {
                return ResourceManager.GetString("DescFetchStartableAppsAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Specify a Device Operating System to connect to. ähnelt.
        /// </summary>
        public static string DescForceAndroidOS {
            get {
                return ResourceManager.GetString("DescForceAndroidOS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Super-global timeout to stop long-running operations. ähnelt.
        /// </summary>
        public static string DescGeneralToolTimeout {
            get {
                return ResourceManager.GetString("DescGeneralToolTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Get calls action ähnelt.
        /// </summary>
        public static string DescGetCallsAction {
            get {
                return ResourceManager.GetString("DescGetCallsAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Return the selection string. ähnelt.
        /// </summary>
        public static string DescGetCallsReturnArgument {
            get {
                return ResourceManager.GetString("DescGetCallsReturnArgument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Get Device Information ähnelt.
        /// </summary>
        public static string DescGetDeviceInfo {
            get {
                return ResourceManager.GetString("DescGetDeviceInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Return argument. ähnelt.
        /// </summary>
        public static string DescGetDeviceInfoReturnArgument {
            get {
                return ResourceManager.GetString("DescGetDeviceInfoReturnArgument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Returns the mobile device&apos;s orientation. ähnelt.
        /// </summary>
        public static string DescGetDeviceOrientation {
            get {
                return ResourceManager.GetString("DescGetDeviceOrientation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Channel connect timeout. ähnelt.
        /// </summary>
        public static string DescInstrumentTimeout {
            get {
                return ResourceManager.GetString("DescInstrumentTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Channel connect invalid attempts. ähnelt.
        /// </summary>
        public static string DescInvalidConnectAttempts {
            get {
                return ResourceManager.GetString("DescInvalidConnectAttempts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Accessibility Hint ähnelt.
        /// </summary>
        public static string DescIosAccessibilityHint {
            get {
                return ResourceManager.GetString("DescIosAccessibilityHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Accessibility Identifier ähnelt.
        /// </summary>
        public static string DescIosAccessibilityId {
            get {
                return ResourceManager.GetString("DescIosAccessibilityId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Cannot Deploy Application ähnelt.
        /// </summary>
        public static string DescIosCannotDeployApp {
            get {
                return ResourceManager.GetString("DescIosCannotDeployApp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Please make sure that no other developer tools are running that might use your iOS device. Common examples are Xcode and iTunes. ähnelt.
        /// </summary>
        public static string DescIosDeviceAlreadyInUse2A {
            get {
                return ResourceManager.GetString("DescIosDeviceAlreadyInUse2A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Enables you to specify an additional identical signing certificate to resign your Ranorex iOS Instrumentationtool with. ähnelt.
        /// </summary>
        public static string DescIosInstrumentationConfig {
            get {
                return ResourceManager.GetString("DescIosInstrumentationConfig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Accessibility Localized Key ähnelt.
        /// </summary>
        public static string DescIosLocalizationKey {
            get {
                return ResourceManager.GetString("DescIosLocalizationKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die iOS Remote plugin properties. ähnelt.
        /// </summary>
        public static string DescIosRemotePlugin {
            get {
                return ResourceManager.GetString("DescIosRemotePlugin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Accessibility Tag ähnelt.
        /// </summary>
        public static string DescIosTag {
            get {
                return ResourceManager.GetString("DescIosTag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Json backing information for the current API ähnelt.
        /// </summary>
        public static string DescIosUIElementCapability {
            get {
                return ResourceManager.GetString("DescIosUIElementCapability", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Local JRE installation path ähnelt.
        /// </summary>
        public static string DescJreInstallationPath {
            get {
                return ResourceManager.GetString("DescJreInstallationPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Last Connection Error ähnelt.
        /// </summary>
        public static string DescLastConnError {
            get {
                return ResourceManager.GetString("DescLastConnError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Connect max invalid attempts. ähnelt.
        /// </summary>
        public static string DescMaxAutoReconnectAttempts {
            get {
                return ResourceManager.GetString("DescMaxAutoReconnectAttempts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Enables you to specify the max count of InfoTableSection cells. Increasing the count decreases performance and setting this value to 0 (unlimited count) may cause OutOfMemoryExceptions. ähnelt.
        /// </summary>
        public static string DescMaxCollectionViewCellCount {
            get {
                return ResourceManager.GetString("DescMaxCollectionViewCellCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Max Zoom ähnelt.
        /// </summary>
        public static string DescMaxZoom {
            get {
                return ResourceManager.GetString("DescMaxZoom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Min Zoom ähnelt.
        /// </summary>
        public static string DescMinZoom {
            get {
                return ResourceManager.GetString("DescMinZoom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die iPhone and iPad apps can set a unique Device Name that users can recognize when the app is installed on multiple devices. ähnelt.
        /// </summary>
        public static string DescMobileAppDeviceName {
            get {
                return ResourceManager.GetString("DescMobileAppDeviceName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die JSON backing information for the current mobile application. ähnelt.
        /// </summary>
        public static string DescMobileApplicationCapability {
            get {
                return ResourceManager.GetString("DescMobileApplicationCapability", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die iPhone and iPad apps can set a Short Name to minimize truncation when the app is installed on multiple devices. ähnelt.
        /// </summary>
        public static string DescMobileAppShortName {
            get {
                return ResourceManager.GetString("DescMobileAppShortName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die JSON backing information for the current mobile device. ähnelt.
        /// </summary>
        public static string DescMobileDeviceCapability {
            get {
                return ResourceManager.GetString("DescMobileDeviceCapability", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Device rule ähnelt.
        /// </summary>
        public static string DescMobileDeviceRule {
            get {
                return ResourceManager.GetString("DescMobileDeviceRule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Group by value ähnelt.
        /// </summary>
        public static string DescMobileDevicesGroupBy {
            get {
                return ResourceManager.GetString("DescMobileDevicesGroupBy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sort by value. ähnelt.
        /// </summary>
        public static string DescMobileDevicesSortBy {
            get {
                return ResourceManager.GetString("DescMobileDevicesSortBy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Device UI rule ähnelt.
        /// </summary>
        public static string DescMobileDeviceUiRule {
            get {
                return ResourceManager.GetString("DescMobileDeviceUiRule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mobile DOM. ähnelt.
        /// </summary>
        public static string DescMobileDom {
            get {
                return ResourceManager.GetString("DescMobileDom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die A temporary, random identifier used for correct mapping of elements of a DOM snapshot. ähnelt.
        /// </summary>
        public static string DescMobileElementTemporaryId {
            get {
                return ResourceManager.GetString("DescMobileElementTemporaryId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Device flavor ähnelt.
        /// </summary>
        public static string DescMobileFlavor {
            get {
                return ResourceManager.GetString("DescMobileFlavor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Enables you to specify additional JSON backing information for the web based mobile flavor element. ähnelt.
        /// </summary>
        public static string DescMobileFormCapability {
            get {
                return ResourceManager.GetString("DescMobileFormCapability", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Form class ähnelt.
        /// </summary>
        public static string DescMobileFormClass {
            get {
                return ResourceManager.GetString("DescMobileFormClass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Picker component element data or functionality as defined on the Ranorex plugin layer. ähnelt.
        /// </summary>
        public static string DescMobilePickerCapability {
            get {
                return ResourceManager.GetString("DescMobilePickerCapability", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Describes the Ranorex Mvvm plugin module. ähnelt.
        /// </summary>
        public static string DescMobilePlugin {
            get {
                return ResourceManager.GetString("DescMobilePlugin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Segemented Control data or functionality as defined on the Ranorex plugin layer. ähnelt.
        /// </summary>
        public static string DescMobileSegmentedControlCapability {
            get {
                return ResourceManager.GetString("DescMobileSegmentedControlCapability", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die JSON backing information for the current mobile ui element. ähnelt.
        /// </summary>
        public static string DescMobileUiElementCapability {
            get {
                return ResourceManager.GetString("DescMobileUiElementCapability", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Document type ähnelt.
        /// </summary>
        public static string DescMobileWebDocument {
            get {
                return ResourceManager.GetString("DescMobileWebDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Flavor type ähnelt.
        /// </summary>
        public static string DescMobileWebFlavorElement {
            get {
                return ResourceManager.GetString("DescMobileWebFlavorElement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Enables you to mock the device&apos;s GPS coordinates. ähnelt.
        /// </summary>
        public static string DescMockGps {
            get {
                return ResourceManager.GetString("DescMockGps", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die GPS &apos;latitude&apos; value: -90 into 90 (to 4 decimal places). ähnelt.
        /// </summary>
        public static string DescMockGpsLat {
            get {
                return ResourceManager.GetString("DescMockGpsLat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die GPS &apos;longitude&apos; value: -180 into 180 (to 4 decimal places). ähnelt.
        /// </summary>
        public static string DescMockGpsLon {
            get {
                return ResourceManager.GetString("DescMockGpsLon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Enables you to switch off mocking the device&apos;s GPS coordinates. ähnelt.
        /// </summary>
        public static string DescMockGpsOff {
            get {
                return ResourceManager.GetString("DescMockGpsOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No device found. ähnelt.
        /// </summary>
        public static string DescNoDeviceFound {
            get {
                return ResourceManager.GetString("DescNoDeviceFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No network device found. ähnelt.
        /// </summary>
        public static string DescNoNetworkDeviceFound {
            get {
                return ResourceManager.GetString("DescNoNetworkDeviceFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No running emulators found. ähnelt.
        /// </summary>
        public static string DescNoRunningEmulatorsFound {
            get {
                return ResourceManager.GetString("DescNoRunningEmulatorsFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No running iOS emulators found. ähnelt.
        /// </summary>
        public static string DescNoRunningEmuSimFound {
            get {
                return ResourceManager.GetString("DescNoRunningEmuSimFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No USB device found. ähnelt.
        /// </summary>
        public static string DescNoUsbDeviceFound {
            get {
                return ResourceManager.GetString("DescNoUsbDeviceFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Picker Component Count ähnelt.
        /// </summary>
        public static string DescNumberOfComponents {
            get {
                return ResourceManager.GetString("DescNumberOfComponents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Table Row Count ähnelt.
        /// </summary>
        public static string DescNumberOfRowsInSection {
            get {
                return ResourceManager.GetString("DescNumberOfRowsInSection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Table Section Count ähnelt.
        /// </summary>
        public static string DescNumberOfSections {
            get {
                return ResourceManager.GetString("DescNumberOfSections", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mobile device operating system version ähnelt.
        /// </summary>
        public static string DescOSVersion {
            get {
                return ResourceManager.GetString("DescOSVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Source Path ähnelt.
        /// </summary>
        public static string DescPathArgument {
            get {
                return ResourceManager.GetString("DescPathArgument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Device platform. ähnelt.
        /// </summary>
        public static string DescPlatform {
            get {
                return ResourceManager.GetString("DescPlatform", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Device port. ähnelt.
        /// </summary>
        public static string DescPort {
            get {
                return ResourceManager.GetString("DescPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Simulates the back key (left lower key) on Android devices. ähnelt.
        /// </summary>
        public static string DescPressBackKeyAction {
            get {
                return ResourceManager.GetString("DescPressBackKeyAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die React Native Test ID ähnelt.
        /// </summary>
        public static string DescReactNativeUiEleTestId {
            get {
                return ResourceManager.GetString("DescReactNativeUiEleTestId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Real Element class used in the mobile application for mapping / registering the simplified Ranorex item. ähnelt.
        /// </summary>
        public static string DescRealClass {
            get {
                return ResourceManager.GetString("DescRealClass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Enables you to reset the state the Ranorex Runtime is initialized with. ähnelt.
        /// </summary>
        public static string DescResetInitialState {
            get {
                return ResourceManager.GetString("DescResetInitialState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Returns ähnelt.
        /// </summary>
        public static string DescReturns {
            get {
                return ResourceManager.GetString("DescReturns", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Table Row ähnelt.
        /// </summary>
        public static string DescRow {
            get {
                return ResourceManager.GetString("DescRow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Remote Procedure Call Timeout ähnelt.
        /// </summary>
        public static string DescRpcCallTimeout {
            get {
                return ResourceManager.GetString("DescRpcCallTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Save device log ähnelt.
        /// </summary>
        public static string DescSaveLog {
            get {
                return ResourceManager.GetString("DescSaveLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Scroll Table to specific Row ähnelt.
        /// </summary>
        public static string DescScrollTableAction {
            get {
                return ResourceManager.GetString("DescScrollTableAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Row to scroll to ähnelt.
        /// </summary>
        public static string DescScrollTableRowArgument {
            get {
                return ResourceManager.GetString("DescScrollTableRowArgument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Section to scroll to ähnelt.
        /// </summary>
        public static string DescScrollTableSectionArgument {
            get {
                return ResourceManager.GetString("DescScrollTableSectionArgument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Scroll To Index ähnelt.
        /// </summary>
        public static string DescScrollToIndexArgument {
            get {
                return ResourceManager.GetString("DescScrollToIndexArgument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Select Table Row ähnelt.
        /// </summary>
        public static string DescSelectAction {
            get {
                return ResourceManager.GetString("DescSelectAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Found selected component&apos;s row name. ähnelt.
        /// </summary>
        public static string DescSelectComponentRowAction {
            get {
                return ResourceManager.GetString("DescSelectComponentRowAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Index of the selected item in the segemented control. ähnelt.
        /// </summary>
        public static string DescSelectItemAtAction {
            get {
                return ResourceManager.GetString("DescSelectItemAtAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sets the mobile device&apos;s orientation. ähnelt.
        /// </summary>
        public static string DescSetDeviceOrientation {
            get {
                return ResourceManager.GetString("DescSetDeviceOrientation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Send SMS ähnelt.
        /// </summary>
        public static string DescSmsAction {
            get {
                return ResourceManager.GetString("DescSmsAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Return success. ähnelt.
        /// </summary>
        public static string DescSmsReturnArgument {
            get {
                return ResourceManager.GetString("DescSmsReturnArgument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Start Application ähnelt.
        /// </summary>
        public static string DescStartAppAction {
            get {
                return ResourceManager.GetString("DescStartAppAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Enables you to toggle whether Ranorex Studio shall automatically load and retain configured/used devices across instances of the Ranorex tool. ähnelt.
        /// </summary>
        public static string DescStoredDevicesConfigParam {
            get {
                return ResourceManager.GetString("DescStoredDevicesConfigParam", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Section in which to search for the label ähnelt.
        /// </summary>
        public static string DescTableSectionArgument {
            get {
                return ResourceManager.GetString("DescTableSectionArgument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Enables you to specify additional JSON backing information for the web based mobile element. ähnelt.
        /// </summary>
        public static string DescToggleButtonCapability {
            get {
                return ResourceManager.GetString("DescToggleButtonCapability", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Enables to enable / disable the button. ähnelt.
        /// </summary>
        public static string DescToggleButtonState {
            get {
                return ResourceManager.GetString("DescToggleButtonState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Touch ähnelt.
        /// </summary>
        public static string DescTouchAction {
            get {
                return ResourceManager.GetString("DescTouchAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Where in the element to touch: &apos;Center&apos;, &apos;Auto&apos;, &apos;Top&apos;, &apos;Topright&apos;, &apos;Right&apos;, &apos;Bottomright&apos;, &apos;Bottom&apos;, &apos;Bottomleft&apos;, &apos;Left&apos; or &apos;Topleft&apos;. ähnelt.
        /// </summary>
        public static string DescTouchElementLocationArgument {
            get {
                return ResourceManager.GetString("DescTouchElementLocationArgument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Resource ID ähnelt.
        /// </summary>
        public static string DescUiEleResourceId {
            get {
                return ResourceManager.GetString("DescUiEleResourceId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die The Android automation id of the native element. ähnelt.
        /// </summary>
        public static string DescUiEleRId {
            get {
                return ResourceManager.GetString("DescUiEleRId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Specifies the resource path of the native element. ähnelt.
        /// </summary>
        public static string DescUrl {
            get {
                return ResourceManager.GetString("DescUrl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Discovery Timeout ähnelt.
        /// </summary>
        public static string DescUsbDiscoveryTimeout {
            get {
                return ResourceManager.GetString("DescUsbDiscoveryTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Android ähnelt.
        /// </summary>
        public static string DescUseAndroidOS {
            get {
                return ResourceManager.GetString("DescUseAndroidOS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Web View Scale ähnelt.
        /// </summary>
        public static string DescWebViewScale {
            get {
                return ResourceManager.GetString("DescWebViewScale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Application Id ähnelt.
        /// </summary>
        public static string DescWinPhoneAppId {
            get {
                return ResourceManager.GetString("DescWinPhoneAppId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Author ähnelt.
        /// </summary>
        public static string DescWinPhoneAuthor {
            get {
                return ResourceManager.GetString("DescWinPhoneAuthor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zoom Value ähnelt.
        /// </summary>
        public static string DescZoomValue {
            get {
                return ResourceManager.GetString("DescZoomValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Completed ähnelt.
        /// </summary>
        public static string DeviceActionDeploymentDone {
            get {
                return ResourceManager.GetString("DeviceActionDeploymentDone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Install Ranorex Browser ähnelt.
        /// </summary>
        public static string DeviceActionInstallBrowser {
            get {
                return ResourceManager.GetString("DeviceActionInstallBrowser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Instrument &amp;&amp; Deploy Application ähnelt.
        /// </summary>
        public static string DeviceActionInstrumentAndDeploy {
            get {
                return ResourceManager.GetString("DeviceActionInstrumentAndDeploy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Refresh ähnelt.
        /// </summary>
        public static string DeviceActionRefresh {
            get {
                return ResourceManager.GetString("DeviceActionRefresh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Save Android Log ähnelt.
        /// </summary>
        public static string DeviceActionSaveAdbLog {
            get {
                return ResourceManager.GetString("DeviceActionSaveAdbLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Install Ranorex Service ähnelt.
        /// </summary>
        public static string DeviceActionStartDeployment {
            get {
                return ResourceManager.GetString("DeviceActionStartDeployment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Update Ranorex Service ähnelt.
        /// </summary>
        public static string DeviceActionUpdateService {
            get {
                return ResourceManager.GetString("DeviceActionUpdateService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to dump adb log. See device log for more details. ähnelt.
        /// </summary>
        public static string DeviceErrorInstallBrowserFailed {
            get {
                return ResourceManager.GetString("DeviceErrorInstallBrowserFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to dump adb log. See device log for more details. ähnelt.
        /// </summary>
        public static string DeviceErrorSaveAdbLogFailed {
            get {
                return ResourceManager.GetString("DeviceErrorSaveAdbLogFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to update Ranorex Service on device. See device log for more details. ähnelt.
        /// </summary>
        public static string DeviceErrorUpdateFailed {
            get {
                return ResourceManager.GetString("DeviceErrorUpdateFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Named &quot;{0}&quot; (example) ähnelt.
        /// </summary>
        public static string DeviceNameExampleText {
            get {
                return ResourceManager.GetString("DeviceNameExampleText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Device ähnelt.
        /// </summary>
        public static string DeviceText {
            get {
                return ResourceManager.GetString("DeviceText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ähnelt.
        /// </summary>
        public static string DisableText {
            get {
                return ResourceManager.GetString("DisableText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Need help deploying and running Ranorex on an iOS device? Find the newest help articles at &lt;A href=&quot;{0}&quot;&gt;&lt;/A&gt; ähnelt.
        /// </summary>
        public static string DiscoverDevicePageAddNewDeviceText {
            get {
                return ResourceManager.GetString("DiscoverDevicePageAddNewDeviceText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Need help deploying and running Ranorex with your Android emulator? Find the newest help articles at &lt;A href=&quot;{0}&quot;&gt;&lt;/A&gt; ähnelt.
        /// </summary>
        public static string DiscoverDevicePageAddNewEmulatorText {
            get {
                return ResourceManager.GetString("DiscoverDevicePageAddNewEmulatorText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Note: To connect to Over-the-network devices and Wi-Fi emulators they need to  know your computers IP address. ähnelt.
        /// </summary>
        public static string DiscoverDevicePageTopLabelText {
            get {
                return ResourceManager.GetString("DiscoverDevicePageTopLabelText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Device Discovery Timeout ähnelt.
        /// </summary>
        public static string DiscoveryTimeout {
            get {
                return ResourceManager.GetString("DiscoveryTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Set to 0 for unlimited count ähnelt.
        /// </summary>
        public static string DispMaxCollectionViewCellCount {
            get {
                return ResourceManager.GetString("DispMaxCollectionViewCellCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Emulator ähnelt.
        /// </summary>
        public static string EmulatorText {
            get {
                return ResourceManager.GetString("EmulatorText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Enable Android WebView testing ähnelt.
        /// </summary>
        public static string EnableAndroidWebTesting {
            get {
                return ResourceManager.GetString("EnableAndroidWebTesting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ähnelt.
        /// </summary>
        public static string EnableText {
            get {
                return ResourceManager.GetString("EnableText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Component: &apos;{0}&apos;, ${1}&apos; ähnelt.
        /// </summary>
        public static string EndpointInformationFormatString4A {
            get {
                return ResourceManager.GetString("EndpointInformationFormatString4A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No Ranorex compatible application found on the device. ähnelt.
        /// </summary>
        public static string ErrApplicationNotFoundOnDevice {
            get {
                return ResourceManager.GetString("ErrApplicationNotFoundOnDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Action &quot;{0}&quot; doesn&apos;t exist ähnelt.
        /// </summary>
        public static string ErrorActionDoesntExist1A {
            get {
                return ResourceManager.GetString("ErrorActionDoesntExist1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Action &apos;{0}&apos; is defined as &apos;{1}&apos; for component &apos;{2}&apos; but Ranorex found &apos;{3}&apos; when queried eariler. ähnelt.
        /// </summary>
        public static string ErrorActionTypeInvalid3A {
            get {
                return ResourceManager.GetString("ErrorActionTypeInvalid3A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to execute adb command for device {0}: {1} ähnelt.
        /// </summary>
        public static string ErrorAdbExcecutionFailed2A {
            get {
                return ResourceManager.GetString("ErrorAdbExcecutionFailed2A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Deploying the Ranorex Browser App failed. Please see targeted device tooltip for more information. ähnelt.
        /// </summary>
        public static string ErrorApkDeploymentFailed {
            get {
                return ResourceManager.GetString("ErrorApkDeploymentFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Cannot perform touch on mobile device element located off-screen. ähnelt.
        /// </summary>
        public static string ErrorCannotPerformTouchOnDeviceElement {
            get {
                return ResourceManager.GetString("ErrorCannotPerformTouchOnDeviceElement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ProcessRunner cannot be started again. ähnelt.
        /// </summary>
        public static string ErrorCannotRunProcessRunnerMultipleTimes {
            get {
                return ResourceManager.GetString("ErrorCannotRunProcessRunnerMultipleTimes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Close action is not supported for mobile DOMs. ähnelt.
        /// </summary>
        public static string ErrorCloseActionNoSupportedForMobileDoms {
            get {
                return ResourceManager.GetString("ErrorCloseActionNoSupportedForMobileDoms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Could not create device &apos;{0}&apos;. ähnelt.
        /// </summary>
        public static string ErrorCouldNotCreateDevice {
            get {
                return ResourceManager.GetString("ErrorCouldNotCreateDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die A device with this name already exists. Please use a different name. ähnelt.
        /// </summary>
        public static string ErrorDeviceWithNameAlreadyExists {
            get {
                return ResourceManager.GetString("ErrorDeviceWithNameAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Downloading JRE failed with exception &quot;{0}&quot; ähnelt.
        /// </summary>
        public static string ErrorDownloadJre1A {
            get {
                return ResourceManager.GetString("ErrorDownloadJre1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to retrieve startable apps ähnelt.
        /// </summary>
        public static string ErrorFailedToRetrieveApps {
            get {
                return ResourceManager.GetString("ErrorFailedToRetrieveApps", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Listing Android device serial numbers for network devices failed with exception: {0} ähnelt.
        /// </summary>
        public static string ErrorGetDeviceSerialsFailed {
            get {
                return ResourceManager.GetString("ErrorGetDeviceSerialsFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Retrieving startable apps failed ähnelt.
        /// </summary>
        public static string ErrorGetNextFreePortFailed {
            get {
                return ResourceManager.GetString("ErrorGetNextFreePortFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ranorex cannot be installed, because the app has already been installed manually. ähnelt.
        /// </summary>
        public static string ErrorInstallApkAlreadyInstalled {
            get {
                return ResourceManager.GetString("ErrorInstallApkAlreadyInstalled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to install Ranorex application on the device. Please see targeted device tooltip for more information. ähnelt.
        /// </summary>
        public static string ErrorInstallApkFailure {
            get {
                return ResourceManager.GetString("ErrorInstallApkFailure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to install Ranorex application on the device. Android version 4.2 or higher is required. Please see targeted device tooltip for more information. ähnelt.
        /// </summary>
        public static string ErrorInstallApkFailureAndroidVersion {
            get {
                return ResourceManager.GetString("ErrorInstallApkFailureAndroidVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to install Ranorex application on the device. The selected device cannot be found. ähnelt.
        /// </summary>
        public static string ErrorInstallApkFailureNoDevice {
            get {
                return ResourceManager.GetString("ErrorInstallApkFailureNoDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No Ranorex backend found on the device. Please ensure that Ranorex Studio and the backend app have the same revision. ähnelt.
        /// </summary>
        public static string ErrorRabCode0 {
            get {
                return ResourceManager.GetString("ErrorRabCode0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die The Ranorex backend does not support the element type &quot;{0}&quot;. ähnelt.
        /// </summary>
        public static string ErrorRabCode1 {
            get {
                return ResourceManager.GetString("ErrorRabCode1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die The Ranorex mobile Adapter has not yet been replaced by the Ranorex backend on the device. ähnelt.
        /// </summary>
        public static string ErrorRabCode2 {
            get {
                return ResourceManager.GetString("ErrorRabCode2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die The Ranorex backend does not support method &quot;{0}&quot; on element of type &quot;{1}&quot;. ähnelt.
        /// </summary>
        public static string ErrorRabCode3 {
            get {
                return ResourceManager.GetString("ErrorRabCode3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die The Ranorex backend does not support method &quot;{0}&quot;. ähnelt.
        /// </summary>
        public static string ErrorRabCode4 {
            get {
                return ResourceManager.GetString("ErrorRabCode4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Unknown error occured on the Ranorex backend. ähnelt.
        /// </summary>
        public static string ErrorRabCode5 {
            get {
                return ResourceManager.GetString("ErrorRabCode5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to retrieve log output from device {0}:{1} ähnelt.
        /// </summary>
        public static string ErrorRetrieveLogOutput1A {
            get {
                return ResourceManager.GetString("ErrorRetrieveLogOutput1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Can only get machine name when the TCPIP channel is connected. ähnelt.
        /// </summary>
        public static string ErrorTcpIpChannelNotConnected {
            get {
                return ResourceManager.GetString("ErrorTcpIpChannelNotConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Error sending device data: Channel is not connected. ähnelt.
        /// </summary>
        public static string ErrorTcpIpChannelSendingData {
            get {
                return ResourceManager.GetString("ErrorTcpIpChannelSendingData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Unknown error ähnelt.
        /// </summary>
        public static string ErrorUnknown {
            get {
                return ResourceManager.GetString("ErrorUnknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Unknown action &quot;{0}&quot; on device ähnelt.
        /// </summary>
        public static string ErrorUnknownAction1A {
            get {
                return ResourceManager.GetString("ErrorUnknownAction1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Could not convert XML-RPC value to concrete value. ähnelt.
        /// </summary>
        public static string ErrorXmlRcpValueToConcreteValue {
            get {
                return ResourceManager.GetString("ErrorXmlRcpValueToConcreteValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die XML RPC call {0} timed out ähnelt.
        /// </summary>
        public static string ErrorXmlRpcTimeout1A {
            get {
                return ResourceManager.GetString("ErrorXmlRpcTimeout1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die App channel failure. ähnelt.
        /// </summary>
        public static string ExcAppChannelFailure {
            get {
                return ResourceManager.GetString("ExcAppChannelFailure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Cannot find app having GUID: {0} on mobile device ähnelt.
        /// </summary>
        public static string ExcAppNotFound1A {
            get {
                return ResourceManager.GetString("ExcAppNotFound1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Cannot check whether ranorex mobile backend is running. ähnelt.
        /// </summary>
        public static string ExcCannotCheckApp {
            get {
                return ResourceManager.GetString("ExcCannotCheckApp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Element cannot be clicked, since the element does not exist in the current HTML document. ähnelt.
        /// </summary>
        public static string ExcCannotClickDomElementNotFoundReason {
            get {
                return ResourceManager.GetString("ExcCannotClickDomElementNotFoundReason", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Cannot create app channel for platform: {0} ähnelt.
        /// </summary>
        public static string ExcCannotCreateAppChannelForPlatform1A {
            get {
                return ResourceManager.GetString("ExcCannotCreateAppChannelForPlatform1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Cannot create mobile device class with platform: {0} ähnelt.
        /// </summary>
        public static string ExcCannotCreateMobileDeviceWithPlatform1A {
            get {
                return ResourceManager.GetString("ExcCannotCreateMobileDeviceWithPlatform1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Cannot create mobile device ToolRunner of type &quot;{0}&quot;. ähnelt.
        /// </summary>
        public static string ExcCannotCreateToolRunner1A {
            get {
                return ResourceManager.GetString("ExcCannotCreateToolRunner1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Cannot deploy to device, because the Ranorex Browser application is already installed manually. Please uninstall the app manually before. ähnelt.
        /// </summary>
        public static string ExcCannotDeployBecauseAppAlreadyInstalled {
            get {
                return ResourceManager.GetString("ExcCannotDeployBecauseAppAlreadyInstalled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Element is not highlighted, since the element does not exist in the current HTML document. ähnelt.
        /// </summary>
        public static string ExcCannotHighlightDomElementReasonNotFound {
            get {
                return ResourceManager.GetString("ExcCannotHighlightDomElementReasonNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Cannot open offline iOS app install help link: &quot;{0}&quot; ähnelt.
        /// </summary>
        public static string ExcCannotOpenOfflineInstallHelpLink1A {
            get {
                return ResourceManager.GetString("ExcCannotOpenOfflineInstallHelpLink1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Cannot read value &quot;{1}&quot; of d item &quot;{0}&quot; ähnelt.
        /// </summary>
        public static string ExcCannotReadTupleValue2A {
            get {
                return ResourceManager.GetString("ExcCannotReadTupleValue2A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Cannot determine application GUID from endpoint &apos;{0}&apos;. ähnelt.
        /// </summary>
        public static string ExcCannotResolveAppGuid1A {
            get {
                return ResourceManager.GetString("ExcCannotResolveAppGuid1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Cannot create service {0} from device name. ähnelt.
        /// </summary>
        public static string ExcCannotResolveService1A {
            get {
                return ResourceManager.GetString("ExcCannotResolveService1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Cannot resolve Windows Phone device ID from cache ähnelt.
        /// </summary>
        public static string ExcCannotResolveWinPhoneDeviceId {
            get {
                return ResourceManager.GetString("ExcCannotResolveWinPhoneDeviceId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Cannot save cache because it was never loaded ähnelt.
        /// </summary>
        public static string ExcCannotSaveCacheBeforeLoad {
            get {
                return ResourceManager.GetString("ExcCannotSaveCacheBeforeLoad", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Value of element cannot be set to &quot;{0}&quot;, since the element does not exist in the current HTML document. ähnelt.
        /// </summary>
        public static string ExcCannotSetDomElementValueNotFoundReason {
            get {
                return ResourceManager.GetString("ExcCannotSetDomElementValueNotFoundReason", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Can&apos;t synchronize remote events unless the TcpIp channel has completed it&apos;s initial connect procedure ähnelt.
        /// </summary>
        public static string ExcCannotSynchronizeEvents {
            get {
                return ResourceManager.GetString("ExcCannotSynchronizeEvents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Cannot use the tcp channel without being connected. ähnelt.
        /// </summary>
        public static string ExcCannotUseNonConnectedTcpChannel {
            get {
                return ResourceManager.GetString("ExcCannotUseNonConnectedTcpChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Channel {0} has encountered an error during data receive. ähnelt.
        /// </summary>
        public static string ExcChannelFailedDuringReceive {
            get {
                return ResourceManager.GetString("ExcChannelFailedDuringReceive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Channel must be connected before execution. ähnelt.
        /// </summary>
        public static string ExcConnectChannelFirst {
            get {
                return ResourceManager.GetString("ExcConnectChannelFirst", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Could not connect to the device channel to fetch the RanorexRuntime. ähnelt.
        /// </summary>
        public static string ExcCouldNotConnectDeviceChannel {
            get {
                return ResourceManager.GetString("ExcCouldNotConnectDeviceChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Deploying applications is supported only for Android and iOS classic devices. ähnelt.
        /// </summary>
        public static string ExcDeployApplicationNotSupported {
            get {
                return ResourceManager.GetString("ExcDeployApplicationNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Deploying and instrumenting the application timed out after {0}ms. ähnelt.
        /// </summary>
        public static string ExcDeployFailedTimeout1A {
            get {
                return ResourceManager.GetString("ExcDeployFailedTimeout1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Details not available. ähnelt.
        /// </summary>
        public static string ExcDetailsNotAvailable {
            get {
                return ResourceManager.GetString("ExcDetailsNotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Device channel failure. ähnelt.
        /// </summary>
        public static string ExcDeviceChannelFailure {
            get {
                return ResourceManager.GetString("ExcDeviceChannelFailure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Directory does not exist: {0} ähnelt.
        /// </summary>
        public static string ExcDirectoryDoesntExist1A {
            get {
                return ResourceManager.GetString("ExcDirectoryDoesntExist1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Device discovery already in progress. Please wait until device discovery has finished. ähnelt.
        /// </summary>
        public static string ExcDiscoveryAlreadyInProgress {
            get {
                return ResourceManager.GetString("ExcDiscoveryAlreadyInProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die DOM element not found. ähnelt.
        /// </summary>
        public static string ExcDomElementNotFound {
            get {
                return ResourceManager.GetString("ExcDomElementNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Empty string not allowed as argument value. ähnelt.
        /// </summary>
        public static string ExcEmptyStringNotAllowed {
            get {
                return ResourceManager.GetString("ExcEmptyStringNotAllowed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Can&apos;t start or stop synchronization of remote events unless the connection to the device has been established ähnelt.
        /// </summary>
        public static string ExcEnableDisableEventSync {
            get {
                return ResourceManager.GetString("ExcEnableDisableEventSync", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to deploy/startApp over usb ({0}) ähnelt.
        /// </summary>
        public static string ExcFailedDeployOverUsb1A {
            get {
                return ResourceManager.GetString("ExcFailedDeployOverUsb1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to enumerate devices via USB ({0}) ähnelt.
        /// </summary>
        public static string ExcFailedEnumerateDevicesViaUsb1A {
            get {
                return ResourceManager.GetString("ExcFailedEnumerateDevicesViaUsb1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to enumerate apps ({0}) ähnelt.
        /// </summary>
        public static string ExcFailedEnumerateIosApps1A {
            get {
                return ResourceManager.GetString("ExcFailedEnumerateIosApps1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to align apk file: {0} ähnelt.
        /// </summary>
        public static string ExcFailedToAlignApkFile1A {
            get {
                return ResourceManager.GetString("ExcFailedToAlignApkFile1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to close app: {0} ähnelt.
        /// </summary>
        public static string ExcFailedToCloseWindowsPhoneApp1A {
            get {
                return ResourceManager.GetString("ExcFailedToCloseWindowsPhoneApp1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to connect to device at {0} using a connection to {1} on port {2}. ähnelt.
        /// </summary>
        public static string ExcFailedToConnect3A {
            get {
                return ResourceManager.GetString("ExcFailedToConnect3A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to decompile apk file: {0} ähnelt.
        /// </summary>
        public static string ExcFailedToDecompileApkFile1A {
            get {
                return ResourceManager.GetString("ExcFailedToDecompileApkFile1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to deploy xap file: {0} ähnelt.
        /// </summary>
        public static string ExcFailedToDeployXapFileViaUsb1A {
            get {
                return ResourceManager.GetString("ExcFailedToDeployXapFileViaUsb1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to enumerate app: {0} ähnelt.
        /// </summary>
        public static string ExcFailedToEnumerateWinPhoneApps1A {
            get {
                return ResourceManager.GetString("ExcFailedToEnumerateWinPhoneApps1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to get unique product id: {0} ähnelt.
        /// </summary>
        public static string ExcFailedToGetUniqueProductId1A {
            get {
                return ResourceManager.GetString("ExcFailedToGetUniqueProductId1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to instrument xap package. Reason: {0} ähnelt.
        /// </summary>
        public static string ExcFailedToInstrumentXapPackage1A {
            get {
                return ResourceManager.GetString("ExcFailedToInstrumentXapPackage1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to recompile apk file: {0} ähnelt.
        /// </summary>
        public static string ExcFailedToRecompileApkFile1A {
            get {
                return ResourceManager.GetString("ExcFailedToRecompileApkFile1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to retrieve Ranorex compatible apps ähnelt.
        /// </summary>
        public static string ExcFailedToRetrieveRanorexCompatibleApps {
            get {
                return ResourceManager.GetString("ExcFailedToRetrieveRanorexCompatibleApps", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to retrieve Windows Phone 8 device: {0} ähnelt.
        /// </summary>
        public static string ExcFailedToRetrieveWP8Devices1A {
            get {
                return ResourceManager.GetString("ExcFailedToRetrieveWP8Devices1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to sign apk file: {0} ähnelt.
        /// </summary>
        public static string ExcFailedToSignApkFile1A {
            get {
                return ResourceManager.GetString("ExcFailedToSignApkFile1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to start app ähnelt.
        /// </summary>
        public static string ExcFailedToStartApp {
            get {
                return ResourceManager.GetString("ExcFailedToStartApp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die App from package &apos;{0}&apos; could not be started: {1} ähnelt.
        /// </summary>
        public static string ExcFailedToStartIosApplication2A {
            get {
                return ResourceManager.GetString("ExcFailedToStartIosApplication2A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to start service ähnelt.
        /// </summary>
        public static string ExcFailedToStartIosService {
            get {
                return ResourceManager.GetString("ExcFailedToStartIosService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to start Windows Phone application on the device: {0} ähnelt.
        /// </summary>
        public static string ExcFailedToStartWinPhoneApplication1A {
            get {
                return ResourceManager.GetString("ExcFailedToStartWinPhoneApplication1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Invalid device name &apos;{0}&apos;. Device name wildcards are not allowed. ähnelt.
        /// </summary>
        public static string ExcInvalidDeviceName1A {
            get {
                return ResourceManager.GetString("ExcInvalidDeviceName1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ranorex Service IPA archive is invalid (file not found) at {0}. Please refer to documentation of parameter &apos;{1}&apos; for details. ähnelt.
        /// </summary>
        public static string ExcIosAppArchiveIsInvalid2A {
            get {
                return ResourceManager.GetString("ExcIosAppArchiveIsInvalid2A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die App package &apos;{0}&apos; not found on mobile device ähnelt.
        /// </summary>
        public static string ExcIosAppNotFoundOnDevice1A {
            get {
                return ResourceManager.GetString("ExcIosAppNotFoundOnDevice1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No USB connection to the device {0} could be established. Please check if the device is connected through USB. ähnelt.
        /// </summary>
        public static string ExcIosCannotDeployAppBecauseNoUsbConnection1A {
            get {
                return ResourceManager.GetString("ExcIosCannotDeployAppBecauseNoUsbConnection1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reset running app with bundle id {0} failed. Quit the application manually and try again. ähnelt.
        /// </summary>
        public static string ExcIosCannotResetRunningApp1A {
            get {
                return ResourceManager.GetString("ExcIosCannotResetRunningApp1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No debugserver running. Please start an app manually and then try again. Error: {0} ähnelt.
        /// </summary>
        public static string ExcIosCannotStartAppViaUsbNoRunningApp1A {
            get {
                return ResourceManager.GetString("ExcIosCannotStartAppViaUsbNoRunningApp1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Closing debug sessions failed ({0}) ähnelt.
        /// </summary>
        public static string ExcIosCloseDebugSessionsFailed1A {
            get {
                return ResourceManager.GetString("ExcIosCloseDebugSessionsFailed1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Already attached to debugger - Quit the application manually and start it again via USB. ähnelt.
        /// </summary>
        public static string ExcIosDebuggerAlreadyAttached {
            get {
                return ResourceManager.GetString("ExcIosDebuggerAlreadyAttached", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Enumerating mobile devices via USB failed ähnelt.
        /// </summary>
        public static string ExcIosEnumerateDevicesFailedCaption {
            get {
                return ResourceManager.GetString("ExcIosEnumerateDevicesFailedCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to close application ({0}, {1}, {2}) ähnelt.
        /// </summary>
        public static string ExcIosFailedToCloseApplication3A {
            get {
                return ResourceManager.GetString("ExcIosFailedToCloseApplication3A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to get active app ähnelt.
        /// </summary>
        public static string ExcIosFailedToGetActiveApp {
            get {
                return ResourceManager.GetString("ExcIosFailedToGetActiveApp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to install archive via usb ({0}, {1}, {2}) ähnelt.
        /// </summary>
        public static string ExcIosFailedToInstallArchive3A {
            get {
                return ResourceManager.GetString("ExcIosFailedToInstallArchive3A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to uninstall application ({0}, {1}, {2}) ähnelt.
        /// </summary>
        public static string ExcIosFailedToUninstallApp3A {
            get {
                return ResourceManager.GetString("ExcIosFailedToUninstallApp3A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Installing application failed: {0} ähnelt.
        /// </summary>
        public static string ExcIosInstallAppFailed1A {
            get {
                return ResourceManager.GetString("ExcIosInstallAppFailed1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No debug image running. Please start an app manually and then try again. Error: {0} ähnelt.
        /// </summary>
        public static string ExcIosNoDebugImageRunning1A {
            get {
                return ResourceManager.GetString("ExcIosNoDebugImageRunning1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die App package &apos;{0}&apos; on mobile device not found ähnelt.
        /// </summary>
        public static string ExcIosPackageNotFound1A {
            get {
                return ResourceManager.GetString("ExcIosPackageNotFound1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die iOS instrumentation service not reachable ähnelt.
        /// </summary>
        public static string ExcIosServiceNotReachable {
            get {
                return ResourceManager.GetString("ExcIosServiceNotReachable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Duplicate removing application failed: {0} ähnelt.
        /// </summary>
        public static string ExcIosUninstallAppFailed1A {
            get {
                return ResourceManager.GetString("ExcIosUninstallAppFailed1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die IPA archive &apos;{0}&apos; cannot be deployed - the file does not exist. ähnelt.
        /// </summary>
        public static string ExcIpaArchiveDoesntExists1A {
            get {
                return ResourceManager.GetString("ExcIpaArchiveDoesntExists1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Caches data must be loaded from file before being used. ähnelt.
        /// </summary>
        public static string ExcLoadCacheBeforeUsing {
            get {
                return ResourceManager.GetString("ExcLoadCacheBeforeUsing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Loading config parameter &apos;{1}&apos; failed with exception: {0} ähnelt.
        /// </summary>
        public static string ExcLoadConfigParamFailed2A {
            get {
                return ResourceManager.GetString("ExcLoadConfigParamFailed2A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Max Android version &apos;{0}&apos; needs to be greater or equal to Min Android version &apos;{1}&apos; ähnelt.
        /// </summary>
        public static string ExcMaxVersionHasToBeGreaterThanMin2A {
            get {
                return ResourceManager.GetString("ExcMaxVersionHasToBeGreaterThanMin2A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die The application is not supported: {0} ähnelt.
        /// </summary>
        public static string ExcMonkeyAppNotSupported1A {
            get {
                return ResourceManager.GetString("ExcMonkeyAppNotSupported1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die iOS device has no application running. ähnelt.
        /// </summary>
        public static string ExcNoAppRunningOnDevice {
            get {
                return ResourceManager.GetString("ExcNoAppRunningOnDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No app detected. ähnelt.
        /// </summary>
        public static string ExcNoAppStartedEvent {
            get {
                return ResourceManager.GetString("ExcNoAppStartedEvent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Logfile is empty. ähnelt.
        /// </summary>
        public static string ExcNoLog {
            get {
                return ResourceManager.GetString("ExcNoLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No product ids have been found ähnelt.
        /// </summary>
        public static string ExcNoProductIdWasFound {
            get {
                return ResourceManager.GetString("ExcNoProductIdWasFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Unable to locate the runtime interface entry point. ähnelt.
        /// </summary>
        public static string ExcNoRuntimeConfigured {
            get {
                return ResourceManager.GetString("ExcNoRuntimeConfigured", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to open link: {0} ähnelt.
        /// </summary>
        public static string ExcOpenLinkeFailed {
            get {
                return ResourceManager.GetString("ExcOpenLinkeFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Canceled by user. ähnelt.
        /// </summary>
        public static string ExcOperationCanceledByUser {
            get {
                return ResourceManager.GetString("ExcOperationCanceledByUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Path parameter &apos;{0}&apos; is not a valid APK file. ähnelt.
        /// </summary>
        public static string ExcPathIsNoApkFile {
            get {
                return ResourceManager.GetString("ExcPathIsNoApkFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Path argument &apos;{0}&apos; is not a file. ähnelt.
        /// </summary>
        public static string ExcPathIsNoFile {
            get {
                return ResourceManager.GetString("ExcPathIsNoFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Path parameter &apos;{0}&apos; is not a Xap file. ähnelt.
        /// </summary>
        public static string ExcPathIsNoXapFile {
            get {
                return ResourceManager.GetString("ExcPathIsNoXapFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Operation {0} is only supported on files and directories. ähnelt.
        /// </summary>
        public static string ExcPathOperationNotSupported1A {
            get {
                return ResourceManager.GetString("ExcPathOperationNotSupported1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to save parameter value to file: {0} ähnelt.
        /// </summary>
        public static string ExcSaveConfigParamFailed1A {
            get {
                return ResourceManager.GetString("ExcSaveConfigParamFailed1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Special directory &apos;{0}&apos; is not supported within the {1} sandbox on iOS devices. ähnelt.
        /// </summary>
        public static string ExcSpecialDirNotSupported2A {
            get {
                return ResourceManager.GetString("ExcSpecialDirNotSupported2A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Path &apos;{0}&apos; is not supported. ähnelt.
        /// </summary>
        public static string ExcSpecialPathNotSupported1A {
            get {
                return ResourceManager.GetString("ExcSpecialPathNotSupported1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Swipe not valid. At least one of values must not be zero. ähnelt.
        /// </summary>
        public static string ExcSwipeNotValid {
            get {
                return ResourceManager.GetString("ExcSwipeNotValid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Tool &apos;{0}&apos; is not supported. ähnelt.
        /// </summary>
        public static string ExcToolNotSupported1A {
            get {
                return ResourceManager.GetString("ExcToolNotSupported1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Touch not valid. At least one of values must not be zero. ähnelt.
        /// </summary>
        public static string ExcTouchNotValid {
            get {
                return ResourceManager.GetString("ExcTouchNotValid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Cannot resolve app; app &apos;{0}&apos; is running on the device but app &apos;{1}&apos; is expected. ähnelt.
        /// </summary>
        public static string ExcWrongAppRunning2A {
            get {
                return ResourceManager.GetString("ExcWrongAppRunning2A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Enables you to fetch Android screenshot to get visible areas of controls that are set to visible but located out of the current visible screen (scrollable elements). \r\n          NOTE:\r\n\r\nEnabling this option requires respective permissions on device from user that could potentially be considered a privacy related issue. \r\n\r\nAfter capturing the screenshot it is removed immediately and once a read action has been processed. Furthermore this option is a first implementation and is still experimental (see Android known issues list) therefore it might not work with star [rest of string was truncated]&quot;; ähnelt.
        /// </summary>
        public static string FetchAndroidOSScreenshots {
            get {
                return ResourceManager.GetString("FetchAndroidOSScreenshots", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Operating System Forcing ähnelt.
        /// </summary>
        public static string ForceAndroidOS {
            get {
                return ResourceManager.GetString("ForceAndroidOS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die General Tool Timeout ähnelt.
        /// </summary>
        public static string GeneralToolTimeout {
            get {
                return ResourceManager.GetString("GeneralToolTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Name ähnelt.
        /// </summary>
        public static string HeaderDisplayName {
            get {
                return ResourceManager.GetString("HeaderDisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die IP Address ähnelt.
        /// </summary>
        public static string HeaderIpAddress {
            get {
                return ResourceManager.GetString("HeaderIpAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge für die Adresse der Hilfeseite.
        /// </summary>
        public static string HelpUrl {
            get {
                return ResourceManager.GetString("HelpUrl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Icons_Mobile_Device {
            get {
                object obj = ResourceManager.GetObject("Icons_Mobile_Device", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Icons_Mobile_Devices {
            get {
                object obj = ResourceManager.GetObject("Icons_Mobile_Devices", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Icons_Mobile_JavaCup_16x16 {
            get {
                object obj = ResourceManager.GetObject("Icons_Mobile_JavaCup_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Icons_Mobile_Picker {
            get {
                object obj = ResourceManager.GetObject("Icons_Mobile_Picker", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Icons_Mobile_Refresh {
            get {
                object obj = ResourceManager.GetObject("Icons_Mobile_Refresh", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Icons_Mobile_WebDocument {
            get {
                object obj = ResourceManager.GetObject("Icons_Mobile_WebDocument", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ranorex Service for Android ähnelt.
        /// </summary>
        public static string InfoAddAndroidDeviceServiceName {
            get {
                return ResourceManager.GetString("InfoAddAndroidDeviceServiceName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die As a prerequisite please make sure that you connected an Android device &lt;B&gt;or&lt;/b&gt; have a running Android emulator. ähnelt.
        /// </summary>
        public static string InfoAddAndroidDeviceText1of4 {
            get {
                return ResourceManager.GetString("InfoAddAndroidDeviceText1of4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Click &lt;B&gt;Next&lt;/b&gt; to discover connected or running Android device(s). ähnelt.
        /// </summary>
        public static string InfoAddAndroidDeviceText3of4 {
            get {
                return ResourceManager.GetString("InfoAddAndroidDeviceText3of4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ranorex Service for iOS ähnelt.
        /// </summary>
        public static string InfoAddIOSDeviceServiceName {
            get {
                return ResourceManager.GetString("InfoAddIOSDeviceServiceName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die As a prerequisite please make sure that the iOS device passes all required &lt;a href=&quot;{0}&quot;&gt;testing&lt;/a&gt; conditions. ähnelt.
        /// </summary>
        public static string InfoAddIOSDeviceText1of4 {
            get {
                return ResourceManager.GetString("InfoAddIOSDeviceText1of4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Click &lt;B&gt;Next&lt;/b&gt; to discover connected iOS device(s). ähnelt.
        /// </summary>
        public static string InfoAddIOSDeviceText3of4 {
            get {
                return ResourceManager.GetString("InfoAddIOSDeviceText3of4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Already installed due to different mobile app. Checking or reinstalling. ähnelt.
        /// </summary>
        public static string InstallingRxService {
            get {
                return ResourceManager.GetString("InstallingRxService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Deploy Application Timeout ähnelt.
        /// </summary>
        public static string InstrumentTimeout {
            get {
                return ResourceManager.GetString("InstrumentTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Instrumentation aborted - app must consist of Ranorex iOS agent modified during instrumentation. Please rebuild app. ähnelt.
        /// </summary>
        public static string IosInstrumentationAlreadyLinkedErrorMessage {
            get {
                return ResourceManager.GetString("IosInstrumentationAlreadyLinkedErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Instrumentation config ähnelt.
        /// </summary>
        public static string IosInstrumentationConfig {
            get {
                return ResourceManager.GetString("IosInstrumentationConfig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Instrumentation aborted - app must not be encrypted and must not consist of already encrypted resources. ähnelt.
        /// </summary>
        public static string IosInstrumentationEncryptionSystemFoundErrorMessage {
            get {
                return ResourceManager.GetString("IosInstrumentationEncryptionSystemFoundErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Instrumentating application with Ranorex iOS agent ähnelt.
        /// </summary>
        public static string IosInstrumentationStartInstrumentationText {
            get {
                return ResourceManager.GetString("IosInstrumentationStartInstrumentationText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Signing modified application with new signing certificate ähnelt.
        /// </summary>
        public static string IosInstrumentationStartSigningText {
            get {
                return ResourceManager.GetString("IosInstrumentationStartSigningText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Number Of Segements ähnelt.
        /// </summary>
        public static string IosNumberOfSegmentsText {
            get {
                return ResourceManager.GetString("IosNumberOfSegmentsText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Selected Segment Index ähnelt.
        /// </summary>
        public static string IosSelectedSegmentIndexText {
            get {
                return ResourceManager.GetString("IosSelectedSegmentIndexText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Deploying iOS application ähnelt.
        /// </summary>
        public static string IosToolRunnerDeployingAppText {
            get {
                return ResourceManager.GetString("IosToolRunnerDeployingAppText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Deploying Ranorex Browser ähnelt.
        /// </summary>
        public static string IosToolRunnerDeployRanorexBrowserAppText {
            get {
                return ResourceManager.GetString("IosToolRunnerDeployRanorexBrowserAppText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Deploying Ranorex service ähnelt.
        /// </summary>
        public static string IosToolRunnerDeployRanorexServiceAppText {
            get {
                return ResourceManager.GetString("IosToolRunnerDeployRanorexServiceAppText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Gathering information ähnelt.
        /// </summary>
        public static string IosToolRunnerGatherInfoStartMsg {
            get {
                return ResourceManager.GetString("IosToolRunnerGatherInfoStartMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Instrumenting application archive ähnelt.
        /// </summary>
        public static string IosToolRunnerInstrumentingIPAText {
            get {
                return ResourceManager.GetString("IosToolRunnerInstrumentingIPAText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Removing existing application ähnelt.
        /// </summary>
        public static string IosToolRunnerUninstallingExistingAppText {
            get {
                return ResourceManager.GetString("IosToolRunnerUninstallingExistingAppText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Uninstalling Ranorex Browser ähnelt.
        /// </summary>
        public static string IosToolRunnerUninstallRanorexBrowserAppText {
            get {
                return ResourceManager.GetString("IosToolRunnerUninstallRanorexBrowserAppText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Uninstalling Ranorex service ähnelt.
        /// </summary>
        public static string IosToolRunnerUninstallRanorexServiceAppText {
            get {
                return ResourceManager.GetString("IosToolRunnerUninstallRanorexServiceAppText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die JRE installation path ähnelt.
        /// </summary>
        public static string JrePathName {
            get {
                return ResourceManager.GetString("JrePathName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Connection Details ähnelt.
        /// </summary>
        public static string LabelDeviceInformationDetailsHeader {
            get {
                return ResourceManager.GetString("LabelDeviceInformationDetailsHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Connected ähnelt.
        /// </summary>
        public static string LabelDeviceStatusConnected {
            get {
                return ResourceManager.GetString("LabelDeviceStatusConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Connecting... ähnelt.
        /// </summary>
        public static string LabelDeviceStatusConnecting {
            get {
                return ResourceManager.GetString("LabelDeviceStatusConnecting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Disconnected ähnelt.
        /// </summary>
        public static string LabelDeviceStatusDisconnected {
            get {
                return ResourceManager.GetString("LabelDeviceStatusDisconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No running instrumented application found ähnelt.
        /// </summary>
        public static string LabelDeviceStatusNoAppRunning {
            get {
                return ResourceManager.GetString("LabelDeviceStatusNoAppRunning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Port ähnelt.
        /// </summary>
        public static string LabelEndpointDevicePort {
            get {
                return ResourceManager.GetString("LabelEndpointDevicePort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Discovery Port ähnelt.
        /// </summary>
        public static string LabelEndpointDiscoveryPort {
            get {
                return ResourceManager.GetString("LabelEndpointDiscoveryPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Status ähnelt.
        /// </summary>
        public static string LabelEndpointStatus {
            get {
                return ResourceManager.GetString("LabelEndpointStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Address ähnelt.
        /// </summary>
        public static string LabelEndpointUrl {
            get {
                return ResourceManager.GetString("LabelEndpointUrl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &lt;device serial number&gt; ähnelt.
        /// </summary>
        public static string LabelEnpointDisplayName {
            get {
                return ResourceManager.GetString("LabelEnpointDisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Application ähnelt.
        /// </summary>
        public static string LabelInstrumentedAppsDetailsHeader {
            get {
                return ResourceManager.GetString("LabelInstrumentedAppsDetailsHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Operating System ähnelt.
        /// </summary>
        public static string LabelOperatingSystem {
            get {
                return ResourceManager.GetString("LabelOperatingSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Service Version ähnelt.
        /// </summary>
        public static string LabelRanorexServiceVersion {
            get {
                return ResourceManager.GetString("LabelRanorexServiceVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Successfully saved ähnelt.
        /// </summary>
        public static string LabelSuccessfullySaved {
            get {
                return ResourceManager.GetString("LabelSuccessfullySaved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Download archive ähnelt.
        /// </summary>
        public static string LinkTextMobileDownloadArchive {
            get {
                return ResourceManager.GetString("LinkTextMobileDownloadArchive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Android ähnelt.
        /// </summary>
        public static string ManageDevicesModelAndroidKeyText {
            get {
                return ResourceManager.GetString("ManageDevicesModelAndroidKeyText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Disabled ähnelt.
        /// </summary>
        public static string ManageDevicesModelDisabledKeyText {
            get {
                return ResourceManager.GetString("ManageDevicesModelDisabledKeyText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Enabled ähnelt.
        /// </summary>
        public static string ManageDevicesModelEnabledKeyText {
            get {
                return ResourceManager.GetString("ManageDevicesModelEnabledKeyText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die iOS ähnelt.
        /// </summary>
        public static string ManageDevicesModelIOSKeyText {
            get {
                return ResourceManager.GetString("ManageDevicesModelIOSKeyText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mobile device action &apos;{0}&apos; invalid for platform &apos;{1}&apos; ähnelt.
        /// </summary>
        public static string MobileDeviceActionNotSupported2A {
            get {
                return ResourceManager.GetString("MobileDeviceActionNotSupported2A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Group by ähnelt.
        /// </summary>
        public static string MobileDevicesGroupBy {
            get {
                return ResourceManager.GetString("MobileDevicesGroupBy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sort by ähnelt.
        /// </summary>
        public static string MobileDevicesSortBy {
            get {
                return ResourceManager.GetString("MobileDevicesSortBy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Aligning ähnelt.
        /// </summary>
        public static string MsgAligningApk {
            get {
                return ResourceManager.GetString("MsgAligningApk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die {0} backend applications found on device. Please uninstall {1}, {2}, ...,  and {3}. ähnelt.
        /// </summary>
        public static string MsgAndroidLibCompatiblityCheckError5A {
            get {
                return ResourceManager.GetString("MsgAndroidLibCompatiblityCheckError5A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die This version {0} of the Ranorex Android backend is too new for Ranorex version {1} in the project and is not compatible. Please update Ranorex or downgrade the backend application to version {2}.
        ///
        ///
        ///If that does not work (e.g. too many differences), then please uninstall the backend application {3}.
        ///
        ///Ranorex will then install the version {4} for you when the first action against the device is performed.
        /// ähnelt.
        /// </summary>
        public static string MsgAndroidLibIncompatibleHigh6A {
            get {
                return ResourceManager.GetString("MsgAndroidLibIncompatibleHigh6A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die This version {0} of the Ranorex Android backend is too old for Ranorex version {1} in the project and is not compatible. Please update the backend application to version {2}.
        ///
        ///If that does not work (e.g. too many differences), then please uninstall the backend application {3}.
        ///
        ///Ranorex will then install the version {4} for you when the first action against the device is performed.
        /// ähnelt.
        /// </summary>
        public static string MsgAndroidLibIncompatibleLow6A {
            get {
                return ResourceManager.GetString("MsgAndroidLibIncompatibleLow6A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die The Ranorex Android backend is from a different Ranorex version. Backend version is {0} and Ranorex Studio version is {1}. Please update and make sure the Ranorex Studio version is equal to the backend version. Ranorex continues to perform automations at your own risk. Do not report any device or automation issues. ähnelt.
        /// </summary>
        public static string MsgAndroidLibNotLatest6A {
            get {
                return ResourceManager.GetString("MsgAndroidLibNotLatest6A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die This version {0} of the Ranorex Android backend is too new for Ranorex version {1} in the project and is not compatible. Please update Ranorex or downgrade the backend application to version {2}.
        ///
        ///
        ///If that does not work (e.g. too many differences), then please uninstall the backend application {3}.
        ///
        ///Ranorex will then install the service {4} for you when the first action against the device is performed.
        /// ähnelt.
        /// </summary>
        public static string MsgAndroidServiceIncompatibleHigh6A {
            get {
                return ResourceManager.GetString("MsgAndroidServiceIncompatibleHigh6A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die This version {0} of the Ranorex Android backend is too old for Ranorex version {1} in the project and is not compatible. Please update the backend application to version {2}.
        ///
        ///If that does not work (e.g. too many differences), then please uninstall the backend application {3}.
        ///
        ///Ranorex will then install the service {4} for you when the first action against the device is performed.
        /// ähnelt.
        /// </summary>
        public static string MsgAndroidServiceIncompatibleLow6A {
            get {
                return ResourceManager.GetString("MsgAndroidServiceIncompatibleLow6A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die The Ranorex Android backend is from a different Ranorex version. Backend version is {0} and Ranorex Studio version is {1}. Please update and make sure the Ranorex Studio version is equal to the backend version. Ranorex continues to perform automations at your own risk. Do not report any device or automation issues. ähnelt.
        /// </summary>
        public static string MsgAndroidServiceNotLatest6A {
            get {
                return ResourceManager.GetString("MsgAndroidServiceNotLatest6A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Clean shutdown of app channel failed ähnelt.
        /// </summary>
        public static string MsgAppChannelFailure {
            get {
                return ResourceManager.GetString("MsgAppChannelFailure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Application closed ähnelt.
        /// </summary>
        public static string MsgAppCloseSuccess {
            get {
                return ResourceManager.GetString("MsgAppCloseSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Copying custom resources ähnelt.
        /// </summary>
        public static string MsgCopyCustomResources {
            get {
                return ResourceManager.GetString("MsgCopyCustomResources", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Creating temporary xap copy at {0} ähnelt.
        /// </summary>
        public static string MsgCreateTemporaryXapCopy1A {
            get {
                return ResourceManager.GetString("MsgCreateTemporaryXapCopy1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Creating destination file {0} ähnelt.
        /// </summary>
        public static string MsgCreatingDestinationFile1A {
            get {
                return ResourceManager.GetString("MsgCreatingDestinationFile1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Decompiling ähnelt.
        /// </summary>
        public static string MsgDecompileApk {
            get {
                return ResourceManager.GetString("MsgDecompileApk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Device channel failure. ähnelt.
        /// </summary>
        public static string MsgDeviceChannelFailure {
            get {
                return ResourceManager.GetString("MsgDeviceChannelFailure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Recording first application on device {0}. Please restart running application {1} after recording is complete. ähnelt.
        /// </summary>
        public static string MsgDevideStartRecordingWarning2A {
            get {
                return ResourceManager.GetString("MsgDevideStartRecordingWarning2A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ({0}) {1}. ähnelt.
        /// </summary>
        public static string MsgErrorReason2A {
            get {
                return ResourceManager.GetString("MsgErrorReason2A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Extracting product id ähnelt.
        /// </summary>
        public static string MsgExtractingProductId {
            get {
                return ResourceManager.GetString("MsgExtractingProductId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Extracting xap package ähnelt.
        /// </summary>
        public static string MsgExtractingXapPackage {
            get {
                return ResourceManager.GetString("MsgExtractingXapPackage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Injecting Ranorex code into application ähnelt.
        /// </summary>
        public static string MsgInjectingCodeIntoXap {
            get {
                return ResourceManager.GetString("MsgInjectingCodeIntoXap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Instrumentation of app done ähnelt.
        /// </summary>
        public static string MsgInstrumentationDone {
            get {
                return ResourceManager.GetString("MsgInstrumentationDone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die {0} backend applications found on device. Please uninstall {1}, {2}, ...,  and {3}. ähnelt.
        /// </summary>
        public static string MsgIosLibCompatiblityCheckError5A {
            get {
                return ResourceManager.GetString("MsgIosLibCompatiblityCheckError5A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die {0} backend applications found on device. Please uninstall {1}, {2}, ...,  and {3}. ähnelt.
        /// </summary>
        public static string MsgIosLibCompatiblityCheckWarning5A {
            get {
                return ResourceManager.GetString("MsgIosLibCompatiblityCheckWarning5A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die This version {0} of the Ranorex iOS backend is too new for Ranorex version {1} in the project and is not compatible. Please update Ranorex or downgrade the backend application to version {2}.
        ///
        ///
        ///If that does not work (e.g. too many differences), then please uninstall the backend application {3}.
        ///
        ///Ranorex will then install the version {4} for you when the first action against the device is performed.
        /// ähnelt.
        /// </summary>
        public static string MsgIosLibIncompatibleHigh6A {
            get {
                return ResourceManager.GetString("MsgIosLibIncompatibleHigh6A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die This version {0} of the Ranorex iOS backend is too old for Ranorex version {1} in the project and is not compatible. Please update the backend application  to version {2}.
        ///
        ///If that does not work (e.g. too many differences), then please uninstall the backend application {3}.
        ///
        ///Ranorex will then install the version {4} for you when the first action against the device is performed.
        /// ähnelt.
        /// </summary>
        public static string MsgIosLibIncompatibleLow6A {
            get {
                return ResourceManager.GetString("MsgIosLibIncompatibleLow6A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die The Ranorex iOS backend application is from a different Ranorex version. Backend version is {0} and Ranorex Studio version is {1}. Please update and make sure the Ranorex Studio version is equal to the backend version. Ranorex continues to perform automations at your own risk. Do not report any device or automation issues. ähnelt.
        /// </summary>
        public static string MsgIosLibNotLatest6A {
            get {
                return ResourceManager.GetString("MsgIosLibNotLatest6A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die This version {0} of the Ranorex iOS backend is too new for Ranorex version {1} in the project and is not compatible. Please update Ranorex or downgrade the backend application to version {2}.
        ///
        ///
        ///If that does not work (e.g. too many differences), then please uninstall the backend application {3}.
        ///
        ///Ranorex will then install the version {4} for you when the first action against the device is performed.
        /// ähnelt.
        /// </summary>
        public static string MsgIosServiceIncompatibleHigh6A {
            get {
                return ResourceManager.GetString("MsgIosServiceIncompatibleHigh6A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die This version {0} of the Ranorex iOS backend is too old for Ranorex version {1} in the project and is not compatible. Please update the backend  to version {2}.
        ///
        ///If that does not work (e.g. too many differences), then please uninstall the backend application {3}.
        ///
        ///Ranorex will then install the service {4} for you when the first action against the device is performed.
        /// ähnelt.
        /// </summary>
        public static string MsgIosServiceIncompatibleLow6A {
            get {
                return ResourceManager.GetString("MsgIosServiceIncompatibleLow6A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die The Ranorex iOS backend application is from a different Ranorex version. Backend version is {0} and Ranorex Studio version is {1}. Please update and make sure the Ranorex Studio version is equal to the backend version. Ranorex continues to perform automations at your own risk. Do not report any device or automation issues. ähnelt.
        /// </summary>
        public static string MsgIosServiceNotLatest6A {
            get {
                return ResourceManager.GetString("MsgIosServiceNotLatest6A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Please accept the IP address change to continue using the device and retain your automation scripts. ähnelt.
        /// </summary>
        public static string MsgIpAddressChange3A {
            get {
                return ResourceManager.GetString("MsgIpAddressChange3A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ATTENTION !!
        ///Unstable Ranorex version: the Ranorex Mobile $(mobileVersion) is a nightly build and should only be used for debugging. ähnelt.
        /// </summary>
        public static string MsgIsBetaVersion {
            get {
                return ResourceManager.GetString("MsgIsBetaVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Log successfully saved to {0} on device ähnelt.
        /// </summary>
        public static string MsgLogSavedSucessfully {
            get {
                return ResourceManager.GetString("MsgLogSavedSucessfully", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die {0}&lt;br&gt;Please make sure that your device is trusted. If no connection is established, try restarting the device and reconnecting. ähnelt.
        /// </summary>
        public static string MsgMakeSureDevicesAreTrusted1A {
            get {
                return ResourceManager.GetString("MsgMakeSureDevicesAreTrusted1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Recompiling ähnelt.
        /// </summary>
        public static string MsgRecompileApk {
            get {
                return ResourceManager.GetString("MsgRecompileApk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Remote peer indicated that it has closed the connection gracefully ähnelt.
        /// </summary>
        public static string MsgRemotePeerHasClosedConnection {
            get {
                return ResourceManager.GetString("MsgRemotePeerHasClosedConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Signing ähnelt.
        /// </summary>
        public static string MsgSigningApk {
            get {
                return ResourceManager.GetString("MsgSigningApk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ähnelt.
        /// </summary>
        public static string NetworkText {
            get {
                return ResourceManager.GetString("NetworkText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die N/A ähnelt.
        /// </summary>
        public static string NotAvailable {
            get {
                return ResourceManager.GetString("NotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Operation cancelled ähnelt.
        /// </summary>
        public static string OperationCancelledXmlRpc {
            get {
                return ResourceManager.GetString("OperationCancelledXmlRpc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Visit the Ranorex support page for Apple and Android remote testing integration. ähnelt.
        /// </summary>
        public static string PrepareDeviceInfoDownloadLink {
            get {
                return ResourceManager.GetString("PrepareDeviceInfoDownloadLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die In case your device doesn&apos;t support the QR code simply direct your device&apos;s browser to the given address and download the Ranorex service app from there. ähnelt.
        /// </summary>
        public static string PrepareDeviceInfoInstallService {
            get {
                return ResourceManager.GetString("PrepareDeviceInfoInstallService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Scan the code with your device&apos;s camera or follow the link to install the service app: ähnelt.
        /// </summary>
        public static string PrepareDeviceInfoORCodeOrLink {
            get {
                return ResourceManager.GetString("PrepareDeviceInfoORCodeOrLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Make sure the device is connected via USB and the Ranorex service app is **installed** on the Android device (download and install with your device if required): ähnelt.
        /// </summary>
        public static string PrepareDeviceInfoServiceAndroid {
            get {
                return ResourceManager.GetString("PrepareDeviceInfoServiceAndroid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Make sure the device is connected via USB and the Ranorex service app is **installed** and **running** on the iOS device (download and install with your device if required): ähnelt.
        /// </summary>
        public static string PrepareDeviceInfoServiceIOS {
            get {
                return ResourceManager.GetString("PrepareDeviceInfoServiceIOS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Please start the Ranorex service app on your device so the device can be found in the network. ähnelt.
        /// </summary>
        public static string PrepareDeviceInfoStartService {
            get {
                return ResourceManager.GetString("PrepareDeviceInfoStartService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die See the installation instructions provided on your device. ähnelt.
        /// </summary>
        public static string PrepareDeviceInfoSeeInstallationInstructions {
            get {
                return ResourceManager.GetString("PrepareDeviceInfoSeeInstallationInstructions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Prompt when an IP address change is detected. ähnelt.
        /// </summary>
        public static string PromptOnIpAddressChange {
            get {
                return ResourceManager.GetString("PromptOnIpAddressChange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Remove Device Confirmation ähnelt.
        /// </summary>
        public static string RemoveDeviceConfirmationMessage {
            get {
                return ResourceManager.GetString("RemoveDeviceConfirmationMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Device selection changed ähnelt.
        /// </summary>
        public static string RemoveDeviceConfirmationTitle {
            get {
                return ResourceManager.GetString("RemoveDeviceConfirmationTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RPC Call Timeout ähnelt.
        /// </summary>
        public static string RpcCallTimeout {
            get {
                return ResourceManager.GetString("RpcCallTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Searching for devices... ähnelt.
        /// </summary>
        public static string SearchingForDevices {
            get {
                return ResourceManager.GetString("SearchingForDevices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Use the Spy to select an element from your application and add it to the repository. ähnelt.
        /// </summary>
        public static string SelectDeviceStep1A {
            get {
                return ResourceManager.GetString("SelectDeviceStep1A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Success ähnelt.
        /// </summary>
        public static string Success {
            get {
                return ResourceManager.GetString("Success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No devices found! ähnelt.
        /// </summary>
        public static string TextNoDevicesFound {
            get {
                return ResourceManager.GetString("TextNoDevicesFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap toggleButton {
            get {
                object obj = ResourceManager.GetObject("toggleButton", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die My device is not found in the list. ähnelt.
        /// </summary>
        public static string TroubleshootingGuideLinkText {
            get {
                return ResourceManager.GetString("TroubleshootingGuideLinkText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Uninstalling the Ranorex Browser App from Device using Ranorex Studio Mobile Runtime failed. This may occur if the device is using Wi-Fi connection to Ranorex Mobile Runtime. Please check or uninstall the app manually on the device. ähnelt.
        /// </summary>
        public static string UninstallFailedOverWifi {
            get {
                return ResourceManager.GetString("UninstallFailedOverWifi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Discovery Timeout ähnelt.
        /// </summary>
        public static string UsbDiscoveryTimeout {
            get {
                return ResourceManager.GetString("UsbDiscoveryTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die USB ähnelt.
        /// </summary>
        public static string UsbText {
            get {
                return ResourceManager.GetString("UsbText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Android ähnelt.
        /// </summary>
        public static string UseAndroidOS {
            get {
                return ResourceManager.GetString("UseAndroidOS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Name already exists ähnelt.
        /// </summary>
        public static string ValidationEndpointNameAlreadyExists {
            get {
                return ResourceManager.GetString("ValidationEndpointNameAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Name is not readable ähnelt.
        /// </summary>
        public static string ValidationEndpointNameNotReadable {
            get {
                return ResourceManager.GetString("ValidationEndpointNameNotReadable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Address is not readable ähnelt.
        /// </summary>
        public static string ValidationEndpointUrlNotReadable {
            get {
                return ResourceManager.GetString("ValidationEndpointUrlNotReadable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Address is not readable ähnelt.
        /// </summary>
        public static string ValidationPortWrongValue {
            get {
                return ResourceManager.GetString("ValidationPortWrongValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap warning {
            get {
                object obj = ResourceManager.GetObject("warning", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
