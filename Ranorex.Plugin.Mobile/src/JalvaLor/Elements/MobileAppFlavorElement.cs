/*
 * Represents a running mobile app as a flavor element by wrapping a generic UI element and a
 * device. Tree queries such as Id, rectangle, children, hit testing and Update go to the wrapped
 * element, while app-level attributes and actions are answered from the device. Attribute lookups
 * try a case-insensitive table of getter delegates first, then the running app's metadata, then
 * the wrapped element's properties. Actions are registered by name in the inherited actionHandlers
 * table during construction. Several actions forward to the device's own flavor element or to the
 * app logic channel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Ranorex.Core;
using Ranorex.Core.Recorder;
using Ranorex.Core.Remoting;
using Ranorex.Core.Remoting.Data;
using Ranorex.Core.Recorder.Touch;
using Ranorex.Libs;
using Ranorex.Plugin.Mobile.Device;
using Ranorex.Plugin.Mobile.Device.Channels;
using Ranorex.Plugin.Mobile.Capabilities.Actions;
using Ranorex.Plugin.Mobile.Capabilities.Ios;
using Ranorex.Plugin.Mobile.PlatformComponents;
using Ranorex.Plugin.Mobile.PlatformComponents.Conversion;

namespace Ranorex.Plugin.Mobile.JalvaLor.Elements
{
    using MobileDevice = Ranorex.Plugin.Mobile.Device.MobileDevice;
    /// <summary>
    /// The flavor element for mobile apps.
    /// </summary>
    internal sealed class MobileAppFlavorElement : MobileFlavorElement, ISelfHighlight, ICloseApplication
    {
        /// <summary>
        /// Wrapped element that supplies Id, ElementRectangle, children, child lineage, Update and
        /// the fallback properties for GetAttributeValue.
        /// </summary>
        private readonly MobileFlavorElement genericUiElement;
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Keys are compared ignoring case under the invariant culture, so "title" and "Title"
        /// reach the same getter. The table is filled once from the constructor by
        /// InitGetAttributeInvokers.
        /// </summary>
        private readonly Dictionary<string, GetAttributeDelegate> getAttriubteInvokers = new Dictionary<string, GetAttributeDelegate>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// Initializes a new instance of the <see cref="MobileAppFlavorElement"/> class.
        /// </summary>
        /// <param name="device">The device type instance.</param>
        /// <param name="app">The app logic channel instance</param>
        /// <param name="genericUiElement">The generic ui element.</param>
        public MobileAppFlavorElement(MobileDevice device, IAppLogicChannel app, MobileFlavorElement genericUiElement)
            : base(app, ConversionBase.GlobalBaseConverter, new Dictionary<string, object>(), null)
        {
            // All three arguments are required. These checks run after the base constructor has
            // already received app.
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
            if (app == null)
            {
                throw new ArgumentNullException("app");
            }
            if (genericUiElement == null)
            {
                throw new ArgumentNullException("genericUiElement");
            }
            this.genericUiElement = genericUiElement;
            Device = device;
            // Both tables must be filled before any attribute or action call arrives. The
            // registered delegates read Device only when they are invoked, not here.
            InitGetAttributeInvokers();
            InitInvokeActionDelegates();
        }

        /// <summary>
        /// Get the Id of the element included in the mobile tree with received indexes.
        /// </summary>
        public override long Id { get { return genericUiElement.Id; } }

        /// <summary>
        /// Gets the device on which this app instance resides.
        /// </summary>
        public MobileDevice Device { get; private set; }

        /// <summary>
        /// Gets a value indicating whether app flavor element is valid.
        /// </summary>
        public override bool Valid
        {
            get
            {
                // Channel states are compared by their order, so any state below Connected makes
                // the element invalid, as does a missing device.
                if ((Device == null) || (Device.Status < ChannelState.Connected))
                {
                    return false;
                }

                // The app counts as valid only while the device's first child has the same Id as
                // the wrapped element. If a different element becomes the first child, or the
                // device has no children, the result is false.
                var deviceChild = Device.GetChildren().FirstOrDefault();
                return deviceChild != null && deviceChild.Id == Id;
            }
        }

        /// <summary>
        /// The rectangle of the element.
        /// </summary>
        public override Rectangle ElementRectangle { get { return genericUiElement.ElementRectangle; } }

        /// <summary>
        /// Is it the client rectangle area.
        /// </summary>
        public override bool IsClientRectangle { get { return false; } }

        /// <summary>
        /// Gets a value indicating whether visible.
        /// </summary>
        public override bool Visible { get { return true; } }

        /// <summary>
        /// Gets a value indicating whether has focus.
        /// </summary>
        public override bool HasFocus { get { return false; } }

        /// <summary>
        /// Gets a value indicating whether enabled.
        /// </summary>
        public override bool Enabled { get { return true; } }

        /// <summary>
        /// Indicates if search results of this flavor element should be cached or not.
        /// </summary>
        protected internal override bool DontCache { get { return true; } }

        /// <summary>
        /// Returns the child lineage.
        /// </summary>
        /// <param name="screenLocation">Screen Location of child <see cref="Element"/>.</param>
        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation,
            out FindRefineMode refineMode)
        {
            return genericUiElement.GetChildLineageFromPoint(screenLocation, out refineMode);
        }

        /// <summary>
        /// Gets the element capabilities.
        /// </summary>
        /// <param name="parent">The  element.</param>
        /// <param name="role">The  role.</param>
        /// <param name="capabilities">The  all capabilities.</param>
        /// <param name="preferredCap">The  preferred cap for search.</param>
        public override void GetElementCapabilities(Ranorex.Core.Element parent, out Ranorex.Core.Role role,
            out string[] capabilities, out string preferredCap)
        {
            // The role is always Unknown. Every platform gets "mobileapp", and iOS or Android adds
            // one extra capability. For example, on Android the result is {"mobileapp",
            // "androidapp"}, and any other platform gets only {"mobileapp"}.
            role = Ranorex.Core.Role.Unknown;
            var capsList = new List<string>();
            capsList.Add("MobileApp".ToLowerInvariant());
            if (Device.Platform == RemotePlatform.Ios)
            {
                capsList.Add(IosAppCapability.NAME.ToLowerInvariant());
            }
            else if(Device.Platform == RemotePlatform.Android)
            {
                capsList.Add("AndroidApp".ToLowerInvariant());
            }
            // The preferred capability is "mobileapp" on every platform.
            preferredCap = "MobileApp".ToLowerInvariant();
            capabilities = capsList.ToArray();
        }

        /// <summary>
        /// Focus on the element.
        /// </summary>
        public override void Focus()
        {
            // no implementation, yet
        }

        /// <summary>
        /// Gets attribute values.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The id of the attribute</param>
        /// <returns>Value of the attribute</returns>
        public override object GetAttributeValue(Ranorex.Core.Element element, string name)
        {
            try
            {
                // Names found in the getter table never reach the metadata or property fallbacks
                // below.
                if (getAttriubteInvokers.ContainsKey(name))
                {
                    return getAttriubteInvokers[name].Invoke(element);
                }

                // When there is no running app, the empty string is returned without consulting
                // the wrapped element. When the metadata holds the name, that value is returned.
                // Otherwise the wrapped element's properties are tried, and if the name is missing
                // there too, whatever the failed metadata lookup left in value is returned.
                string value = string.Empty;
                if (Device.RunningApp != null && !Device.RunningApp.MetaData.TryGetValue(name, out value))
                {
                    object genericProperty = null;
                    if (genericUiElement.Properties.TryGetValue(name, out genericProperty))
                    {
                        return genericProperty;
                    }
                }

                return value;
            }
            catch(Exception exc)
            {
                // Any exception, including one thrown inside a getter delegate, is logged as a
                // warning and turned into a null result.
                logger.Warn(() => "Failed to get attribute from MobileAppFlavorElement. " + exc);
                return null;
            }
        }

        /// <summary>
        /// Sets attribute values.
        /// </summary>
        /// <param name="element">Owner element.</param>
        /// <param name="name">The id of the attribute</param>
        /// <param name="value">The new value of the attribute.</param>
        public override void SetAttributeValue(Ranorex.Core.Element element, string name, object value)
        {
            //no support for setting attributes to an app
        }

        /// <summary>
        /// Gets the children of this flavor element.
        /// </summary>
        public override IList<MobileFlavorElement> GetChildren()
        {
            return genericUiElement.GetChildren();
        }

        /// <summary>
        /// Updates ui tree for current apps.
        /// </summary>
        public override void Update()
        {
            genericUiElement.Update();
        }

        /// <summary>
        /// Method for checking is element instance is visible.Returns always true.
        /// </summary>
        public override bool EnsureVisible()
        {
            return true;
        }

        /// <summary>
        /// To compare any other flavor element to this flavor element.
        /// For comparing mobile app flavor element, we consider than 
        /// running apps and display names are these same.
        /// </summary>
        /// <param name="flavorElem">The flavor element to be compared.</param>
        /// <returns><see langword="true"/> if they are same, else  <see langword="false"/>.</returns>
        public override bool IsEqual(FlavorElement flavorElem)
        {
            // Only another MobileAppFlavorElement can be equal, even if the other element wraps
            // the same generic UI element.
            var mobileAppFlavor = flavorElem as MobileAppFlavorElement;
            if (mobileAppFlavor == null)
            {
                return false;
            }

            try
            {
                // Equality does not use Id. Both devices need a running app, the apps'
                // PlatformName values must match and the devices' DisplayName values must match.
                // Any exception, such as one from a null Device on the other side, yields false.
                return (Device.RunningApp != null) && (mobileAppFlavor.Device.RunningApp != null) &&
                    (Device.RunningApp.PlatformName == mobileAppFlavor.Device.RunningApp.PlatformName) &&
                    (Device.DisplayName == mobileAppFlavor.Device.DisplayName);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Captures an image of the client.
        /// </summary>
        public override Bitmap CaptureScreenshot()
        {
            // Goes through the app logic channel with this element as the target.
            // CaptureRootScreenshot asks the device directly instead.
            return AppLogicChannel.GetScreenshot(this, "png", 80);
        }

        /// <summary>
        /// Returns a bitmap of the app.
        /// </summary>
        public override Bitmap CaptureRootScreenshot()
        {
            return Device.GetScreenshot();
        }

        /// <summary>
        /// Handles key events.
        /// </summary>
        /// <param name="keySequence">Key sequence.</param>
        public override void PressKeys(string keySequence)
        {
            // The key sequence is sent with a null target element. The back and menu key handlers
            // pass this element instead.
            AppLogicChannel.ReplayKeySequence(null, keySequence);
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public override void Touch(TouchEvent evt)
        {
            // Touch throws InvalidOperationException while Swipe throws NotSupportedException, so
            // a caller that catches only one type will not catch the other.
            throw new InvalidOperationException(MobileResources.ExcTouchNotValid);
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public override void Swipe(SwipeEvent evt)
        {
            throw new NotSupportedException(MobileResources.ExcSwipeNotValid);
        }

        /// <summary>
        /// Highlights the element.
        /// </summary>
        public void Highlight(int msTimeout)
        {
        }

        /// <summary>
        /// Invokes closing the app under test.
        /// </summary>
        public void CloseApplication()
        {
            // Routed through the action table to ActionCloseApp. That handler catches its own
            // errors and returns them as a message string, so a failure does not surface here as
            // an exception.
            this.InvokeAction(null, "CloseApplication", new object[0]);
        }

        /// <summary>
        /// Saves ADB log to file.
        /// </summary>
        internal void SaveAdbLog(string filePath)
        {
            // create folder if not exists
            // else probably file writing will fail if directed to a non-existent folder
            string folder = Path.GetDirectoryName(filePath);
            // The folder is empty when filePath has no directory part, for example "log.txt". In
            // that case nothing is created and the file lands relative to the working directory.
            if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            // find and delete file on the path
            if (File.Exists(filePath))
            {
                // Any existing file at the path is removed before writing starts.
                File.Delete(filePath);
            }

            // create & write file
            using (StreamWriter sw = new StreamWriter(filePath))
            {
                // Each entry from the device log output becomes one line in the file.
                foreach (string line in this.Device.GetLogOutput())
                {
                    sw.WriteLine(line);
                }
            }
        }

        /// <summary>
        /// The tokens are "mobileapp", the app's PlatformName and its ConnectionPort. Without a
        /// running app they are a fresh GUID and 0 instead, so two calls made then never produce
        /// the same tokens.
        /// </summary>
        protected override object[] GetRuntimeTokenValues()
        {
            return new object[]
            {
                "mobileapp",
                Device.RunningApp != null ? Device.RunningApp.PlatformName : Guid.NewGuid().ToString(),
                Device.RunningApp != null ? Device.RunningApp.ConnectionPort : 0
            };
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, and because the table ignores case, names
        /// differing only by case also clash. The catch logs the failure and keeps whatever entries
        /// were added before it.
        /// </summary>
        private void InitGetAttributeInvokers()
        {
            try
            {
                getAttriubteInvokers.Add("Title", GetAppName);
                getAttriubteInvokers.Add("Name", GetAppShortName);
                getAttriubteInvokers.Add("DeviceName", GetDeviceName);
                getAttriubteInvokers.Add("OSVersion", GetOSVersion);
                getAttriubteInvokers.Add("VersionName", GetAppVersionName);
                getAttriubteInvokers.Add("VersionCode", GetAppVersionCode);
                getAttriubteInvokers.Add("DeviceOrientation", GetDeviceOrientation);
            }
            catch (Exception exc)
            {
                logger.Warn(() => "Failed to init attribute invokers for MobileAppFlavorElement. " + exc);
            }
        }

        /// <summary>
        /// No try block is used here, so a duplicate action name throws out of the constructor. The
        /// names registered here are the only actions this element answers to itself.
        /// </summary>
        private void InitInvokeActionDelegates()
        {

            actionHandlers.Add(PressBackKeyAction.ActionName, this.ActionPressBackKey);
            actionHandlers.Add(PressMenuKeyAction.ParamName, this.ActionPressMenuKey);
            actionHandlers.Add(StartAppAction.ActionName, this.ActionStartApp);
            actionHandlers.Add("FetchStartableApps", this.ActionFetchStartableAppsList);
            actionHandlers.Add("CloseApplication", this.ActionCloseApp);
            actionHandlers.Add(SaveAdbLogAction.ActionName, this.ActionSaveLogcat);
            actionHandlers.Add(UtilDeviceAppAction.ParamName, this.ActionUtilCommand);
            actionHandlers.Add(SetOrientationAction.ActionName, this.SetOrientation);
            actionHandlers.Add(GetCallsAction.ActionName, GetCalls);
            actionHandlers.Add(GetSmsAction.ActionName, GetSms);
            actionHandlers.Add(GetDeviceInfoAction.ActionName, GetDeviceInfo);
            actionHandlers.Add(GetContactsAction.ActionName, GetContacts);
            actionHandlers.Add(EnableWifiAction.ActionName, EnableWifi);
            actionHandlers.Add("EnableBluetooth", EnableBluetooth);
            actionHandlers.Add(MockGpsAction.ActionName, MockGps);
            actionHandlers.Add("MockGpsOff", MockGpsOff);
        }

        #region Action handlers

        /// <summary>
        /// Getter signature for the attribute table. None of the getters in this class read the
        /// element argument.
        /// </summary>
        private delegate object GetAttributeDelegate(Ranorex.Core.Element ele);

        /// <summary>
        /// "Title" maps to the running app's PlatformName, while "Name" below maps to its
        /// DisplayName. Both return the empty string when there is no device or no running app.
        /// </summary>
        private object GetAppName(Ranorex.Core.Element ele)
        {
            if ((Device != null) && (Device.RunningApp != null))
            {
                return Device.RunningApp.PlatformName;
            }

            return string.Empty;
        }

        private object GetAppShortName(Ranorex.Core.Element ele)
        {
            if ((Device != null) && (Device.RunningApp != null))
            {
                return Device.RunningApp.DisplayName;
            }

            return string.Empty;
        }

        private object GetDeviceName(Ranorex.Core.Element ele)
        {
            // There is no null guard here. An exception from this getter is caught by
            // GetAttributeValue, which then returns null.
            return Device.DisplayName;
        }

        private object GetOSVersion(Ranorex.Core.Element ele)
        {
            try
            {
                // Any failure, such as missing remote info, gives the NotAvailable resource text
                // instead of null.
                return Device.RemoteInfo.VersionText;
            }
            catch
            {
                return MobileResources.NotAvailable;
            }
        }

        private object GetAppVersionName(Ranorex.Core.Element ele)
        {
            try
            {
                return Device.RunningApp.AppVersionName;
            }
            catch
            {
                return MobileResources.NotAvailable;
            }
        }

        private object GetAppVersionCode(Ranorex.Core.Element ele)
        {
            try
            {
                return Device.RunningApp.AppVersionCode;
            }
            catch
            {
                return MobileResources.NotAvailable;
            }
        }

        private object GetDeviceOrientation(Ranorex.Core.Element ele)
        {
            try
            {
                // Reads the wrapped element's "DeviceOrientation" property and parses its string
                // form into the DeviceOrientation enum. A missing property or a name that does not
                // match an enum member falls into the catch and gives NotAvailable.
                var deviceOrientation = genericUiElement.Properties["DeviceOrientation"];
                return Enum.Parse(typeof(DeviceOrientation), deviceOrientation.ToString());
            }
            catch
            {
                return MobileResources.NotAvailable;
            }
        }

        private object ActionPressBackKey(Ranorex.Core.Element element, object[] args)
        {
            try
            {
                // The arguments are validated before any key is sent. These handlers return null
                // on success and the full exception message on failure, rather than throwing.
                PressBackKeyAction.ParamsContract.Validate(args);

                AppLogicChannel.ReplayKeySequence(this, "{BACK}");
                return null;
            }
            catch (Exception exc)
            {
                return exc.GetExceptionFullMessage();
            }
        }
        
        private object ActionPressMenuKey(Ranorex.Core.Element element, object[] args)
        {
            try
            {
                PressMenuKeyAction.ParamsContract.Validate(args);

                AppLogicChannel.ReplayKeySequence(this, "{MENU}");
                return null;
            }
            catch (Exception exc)
            {
                return exc.GetExceptionFullMessage();
            }
        }

        private object ActionStartApp(Ranorex.Core.Element element, object[] args)
        {
            try
            {
                // The same arguments are forwarded to the device-level flavor element's StartApp
                // action, and its result is returned unchanged.
                return Device.FlavorElement.InvokeAction(null, StartAppAction.ActionName, args);
            }
            catch (Exception exc)
            {
                return exc.GetExceptionFullMessage();
            }
        }

        private object ActionCloseApp(Ranorex.Core.Element a, object[] args)
        {
            try
            {
                // The incoming arguments are discarded and replaced by the running app's
                // PlatformName. Without a running app, the resulting exception is caught and its
                // message is returned.
                args = new object[] { Device.RunningApp.PlatformName };
                return Device.FlavorElement.ActionCloseApplication(args);
            }
            catch (Exception exc)
            {
                return exc.GetExceptionFullMessage();
            }
        }

        private object ActionFetchStartableAppsList(Ranorex.Core.Element elemetn, object[] args)
        {
            try
            {
                string result = string.Empty;
                // The result lists each platform name followed by a newline. For example, apps "a"
                // and "b" give "a" + newline + "b" + newline, and an empty list gives the empty
                // string.
                var appList = Device.RefreshRanorexCompatibleApps(false);
                foreach (AppInformation appInfo in appList)
                {
                    result += appInfo.PlatformName;
                    result += Environment.NewLine;
                }

                return result;
            }
            catch (Exception exc)
            {
                // Unlike the key handlers, the error text here carries the "An error occurred: "
                // prefix.
                return "An error occurred: " + exc.GetExceptionFullMessage();
            }
        }

        private object SetOrientation(Ranorex.Core.Element element, object[] args)
        {
            try
            {
                SetOrientationAction.ParamsContract.Validate(args);

                // Arg0 reads the already validated orientation from the arguments, and it is
                // passed straight to the device.
                var orientation = SetOrientationAction.ParamsContract.Arg0(args);

                Device.SetDeviceOrientation(orientation);

                return null;
            }
            catch (Exception exc)
            {
                return "An error occurred: " + exc.GetExceptionFullMessage();
            }
        }

        /// <summary>
        /// The device-data handlers act only when the device status is at least DeviceConnected.
        /// Otherwise calls and SMS return empty collections, while device info and contacts return
        /// null. Exceptions from the device are not caught in these handlers.
        /// </summary>
        private PhoneCallCollection GetCalls(Ranorex.Core.Element element, object[] args)
        {
            if (this.Device != null && this.Device.Status >= ChannelState.DeviceConnected)
            {
                return this.Device.GetCalls();
            }
            return new PhoneCallCollection();
        }

        private SmsCollection GetSms(Ranorex.Core.Element element, object[] args)
        {
            if (this.Device != null && this.Device.Status >= ChannelState.DeviceConnected)
            {
                return this.Device.GetSms();
            }
            return new SmsCollection();
        }

        private DeviceInfo GetDeviceInfo(Ranorex.Core.Element element, object[] args)
        {
            if (this.Device != null && this.Device.Status >= ChannelState.DeviceConnected)
            {
                return this.Device.GetDeviceInfo();
            }
            return null;
        }

        private ContactCollection GetContacts(Ranorex.Core.Element element, object[] args)
        {
            if (this.Device != null && this.Device.Status >= ChannelState.DeviceConnected)
            {
                return this.Device.GetContacts();
            }
            return null;
        }

        private object EnableWifi(Ranorex.Core.Element element, object[] args)
        {
            if (this.Device != null && this.Device.Status >= ChannelState.DeviceConnected)
            {
                // The arguments are cast directly, so args[0] must be a boxed bool and args[1] a
                // boxed int. A shorter array or other types throw. When the device is not
                // connected, nothing happens and null is still returned.
                this.Device.EnableWifi((bool)args[0], (int)args[1]);
            }
            return null;
        }

        private object EnableBluetooth(Ranorex.Core.Element element, object[] args)
        {
            if (this.Device != null && this.Device.Status >= ChannelState.DeviceConnected)
            {
                // args[0] must be a boxed bool. The call is skipped silently when the device is
                // not connected.
                this.Device.EnableBluetooth((bool)args[0]);
            }
            return null;
        }

        private object MockGps(Ranorex.Core.Element element, object[] args)
        {
            if (this.Device != null && this.Device.Status >= ChannelState.DeviceConnected)
            {
                // Both arguments must be boxed doubles, so a boxed int such as 5 fails the cast
                // rather than converting.
                this.Device.MockGps((double)args[0], (double)args[1]);
            }
            return null;
        }

        private object MockGpsOff(Ranorex.Core.Element element, object[] args)
        {
            if (this.Device != null && this.Device.Status >= ChannelState.DeviceConnected)
            {
                // Like MockGps, this does nothing and returns null when the device is not
                // connected.
                this.Device.MockGpsOff();
            }
            return null;
        }

        private object ActionSaveLogcat(Ranorex.Core.Element element, object[] args)
        {
            try
            {
                SaveAdbLogAction.ParamsContract.Validate(args);

                var path = SaveAdbLogAction.ParamsContract.Arg0(args);
                // On platforms other than Android the path is validated but nothing is written,
                // and null is returned just as on success.
                if (Device.Platform == RemotePlatform.Android)
                {
                    SaveAdbLog(path);
                }
                return null;
            }
            catch (Exception exc)
            {
                return "An error occurred: " + exc.GetExceptionFullMessage();
            }
        }

        private object ActionUtilCommand(Ranorex.Core.Element element, object[] args)
        {
            try
            {
                // The two arguments, param and bundleId, are validated through Contract and then
                // forwarded in that order to the app logic channel.
                UtilDeviceAppAction.Contract.Validate(args);

                var param = UtilDeviceAppAction.Contract.Arg0(args);
                var bundleId = UtilDeviceAppAction.Contract.Arg1(args);

                AppLogicChannel.UtilCommand(param, bundleId);
                return null;
            }
            catch (Exception exc)
            {
                return "An error occurred: " + exc.GetExceptionFullMessage();
            }
        }

        #endregion //Action handlers
    }
}
