/*
 * Represents a mobile device as a host element in the element tree, answering attribute reads and
 * named actions through two name-keyed delegate tables that the constructor fills. Attribute
 * getters read straight from the wrapped IMobileDevice. The action handlers start, list or close
 * apps on the device and return their outcome or error as a string instead of throwing. Most
 * geometry and state members return fixed values. Touch, swipe, key presses and dev tools sessions
 * throw NotSupportedException, and both screenshot methods ask the device for its screen.
 */
using Ranorex.Core;
using Ranorex.Core.Recorder.Touch;
using Ranorex.Core.Remoting;
using Ranorex.Core.Remoting.Web;
using Ranorex.Libs;
using Ranorex.Plugin.Mobile.Capabilities.Actions;
using Ranorex.Plugin.Mobile.Device;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace Ranorex.Plugin.Mobile.JalvaLor.Elements
{
    using MobileDevice = Ranorex.Plugin.Mobile.Device.MobileDevice;
    internal class MobileDeviceFlavorElement : FlavorElement, IRemoteElement, ISelfHighlight
    {
        /// <summary>
        /// Signature shared by all attribute getters; the element argument is passed through but
        /// the getters here read only from the device.
        /// </summary>
        private delegate object GetAttributeDelegate(Element element);

        /// <summary>
        /// Signature for action handlers; they receive the raw argument array from InvokeAction and
        /// check it themselves.
        /// </summary>
        private delegate object InvokeActionDelegate(object[] arguments);

        /// <summary>
        /// Keys compare with the invariant culture ignoring case, so "deviceid" and "DeviceId" find
        /// the same getter, and two names that differ only in case cannot both be added.
        /// </summary>
        private readonly Dictionary<string, GetAttributeDelegate> GetAttributeDelegates = new Dictionary<string, GetAttributeDelegate>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// Same case-insensitive rule as the attribute table; a name not present here makes
        /// InvokeAction throw.
        /// </summary>
        private readonly Dictionary<string, InvokeActionDelegate> InvokeActionDelegates = new Dictionary<string, InvokeActionDelegate>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// Set once in the constructor and never null afterwards, because a null device throws
        /// there.
        /// </summary>
        public IMobileDevice MobileDevice { get; }

        /// <inheritdoc />
        public override bool Valid
        {
            get
            {
                // The element counts as valid only while a device is present and its status is
                // DeviceConnected or AppConnected; any other channel state makes it invalid.
                return (MobileDevice != null) && (
                        (MobileDevice.Status == ChannelState.DeviceConnected) ||
                       (MobileDevice.Status == ChannelState.AppConnected) ||
                       (MobileDevice.Status == ChannelState.AppConnected));
            }
        }

        /// <inheritdoc />
        public override Rectangle ElementRectangle
        {
            get
            {
                if (MobileDevice != null)
                {
                    // The bounds come from the device's first child, so the host element takes the
                    // on-screen area of that child.
                    var childrenAppium = MobileDevice.GetChildren();
                    if ((childrenAppium != null) && childrenAppium.Count > 0)
                    {
                        return childrenAppium[0].ElementRectangle;
                    }
                }

                // With no device or no children, the result is an empty rectangle at 0,0 with zero
                // size.
                return new Rectangle();
            }
        }

        /// <inheritdoc />
        public override bool IsClientRectangle
        {
            get
            {
                return false;
            }
        }

        /// <inheritdoc />
        public override bool Visible
        {
            get
            {
                return true;
            }
        }

        /// <inheritdoc />
        public override bool HasFocus
        {
            get
            {
                return false;
            }
        }

        /// <inheritdoc />
        public override bool Enabled
        {
            get
            {
                return true;
            }
        }

        public MobileDeviceFlavorElement(IMobileDevice device) : base("Mobile".ToLowerInvariant())
        {
            // A null device throws here, before the back-reference or the tables are set up.
            MobileDevice = device ?? throw new ArgumentNullException(nameof(device));
            // Registers this instance on the device as its flavor element, so the device points
            // back to the element that wraps it.
            MobileDevice.FlavorElement = this;

            // Both tables must be filled here, because GetAttributeValue and InvokeAction only
            // look names up in them.
            InitGetAttributeDelegates();
            InitInvokeActionDelegates();
        }

        public void PressKeys(string keySequence)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the same device screenshot as CaptureRootScreenshot; there is no separate
        /// element-sized capture.
        /// </summary>
        public Bitmap CaptureScreenshot()
        {
            return CaptureScreenshotInternal();
        }

        public Bitmap CaptureRootScreenshot()
        {
            return CaptureScreenshotInternal();
        }

        /// <summary>
        /// Touch and swipe are refused on the device element itself and raise
        /// NotSupportedException.
        /// </summary>
        public void Touch(TouchEvent evt)
        {
            throw new NotSupportedException(MobileResources.ErrorCannotPerformTouchOnDeviceElement);
        }

        public void Swipe(SwipeEvent evt)
        {
            throw new NotSupportedException(MobileResources.ErrorCannotPerformTouchOnDeviceElement);
        }

        /// <inheritdoc />
        public void Update()
        {
        }

        /// <inheritdoc />
        public IDevToolsSession GetDevToolsSession()
        {
            throw new NotSupportedException("Dev tools session is not supported by mobile elements.");
        }

        /// <summary>
        /// Point lookups never find children through this element: the list is always empty and no
        /// refinement is asked for.
        /// </summary>
        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            refineMode = FindRefineMode.None;
            return new LinkedList<FlavorElement>();
        }

        /// <summary>
        /// Reports the Host role and a single capability, "mobiledevice", which is also the
        /// preferred one.
        /// </summary>
        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            role = Role.Host;
            capabilities = new[] { "MobileDevice".ToLowerInvariant() };
            preferredCap = "MobileDevice".ToLowerInvariant();
        }

        public override void Focus()
        {
        }

        public override object GetAttributeValue(Element element, string name)
        {
            // An attribute name that is not registered gives null rather than an exception.
            if (!GetAttributeDelegates.TryGetValue(name, out GetAttributeDelegate getAttributeDelegate))
            {
                return null;
            }

            return getAttributeDelegate(element);
        }

        public override object InvokeAction(Element element, string name, object[] args)
        {
            if (InvokeActionDelegates.TryGetValue(name, out InvokeActionDelegate invokeActionDelegate))
            {
                return invokeActionDelegate(args);
            }
            else
            {
                // Unlike attribute reads, an unknown action name throws ArgumentException with a
                // formatted message that includes the name.
                throw new ArgumentException(string.Format(MobileResources.ErrorActionDoesntExist1A, name));
            }

        }

        public override void SetAttributeValue(Element element, string name, object value)
        {
        }

        public override bool EnsureVisible()
        {
            return false;
        }

        public void Highlight(int msTimeout)
        {
        }

        internal object ActionStartApplication(object[] args)
        {
            try
            {
                StartAppAction.ParamsContract.Validate(args);
                // The contract validates the arguments first; the path is trimmed, so surrounding
                // spaces do not reach the device.
                var appPath = StartAppAction.ParamsContract.Arg0(args).Trim();
                var waitUntilTimeout = StartAppAction.ParamsContract.Arg1(args);

                MobileDevice.StartApplication(appPath, waitUntilTimeout);

                return MobileResources.Success;
            }
            catch (Exception ex)
            {
                // Any failure, including a failed contract check, comes back as the full exception
                // message instead of being thrown.
                return ExceptionHelper.GetExceptionFullMessage(ex);
            }
        }

        internal object ActionFetchStartableApps(object[] args)
        {
            try
            {
                // Requests a fresh list with startable apps included and writes one PlatformName
                // per line, each followed by Environment.NewLine; two apps give "A" newline "B"
                // newline, and an empty list gives an empty string.
                var apps = MobileDevice.RefreshRanorexCompatibleApps(NotFetchStartableApp: false);
                var str = new StringBuilder();
                foreach (var app in apps)
                {
                    str.Append(app.PlatformName).Append(Environment.NewLine);
                }
                return str.ToString();
            }
            catch (Exception ex)
            {
                // Errors are prefixed with "An error occurred: " here, while the other two
                // handlers return the bare message.
                return "An error occurred: " + ExceptionHelper.GetExceptionFullMessage(ex);
            }
        }

        internal object ActionCloseApplication(object[] args)
        {
            try
            {
                // Validation runs before the app name is read, so a malformed argument array ends
                // in the catch block and the device call is skipped.
                CloseDeviceAppAction.Contract.Validate(args);
                var appName = CloseDeviceAppAction.Contract.Arg0(args);

                MobileDevice.CloseApplication(appName);

                return MobileResources.MsgAppCloseSuccess;
            }
            catch (Exception ex)
            {
                return ExceptionHelper.GetExceptionFullMessage(ex);
            }
        }

        /// <summary>
        /// Four runtime values in a fixed order: the literal "mobiledevice", then the device's
        /// display name, port and platform.
        /// </summary>
        protected override object[] GetRuntimeTokenValues()
        {
            return
                new object[]
                {
                     "mobiledevice",
                     MobileDevice.RemoteInfo.DisplayName,
                     MobileDevice.RemoteInfo.Port,
                     MobileDevice.RemoteInfo.Platform
                };
        }

        private void InitGetAttributeDelegates()
        {
            // Dictionary.Add throws on a duplicate key, so a new name that matches an existing one
            // ignoring case would make the constructor fail.
            GetAttributeDelegates.Add("DeviceType", GetPlattformAttribute);
            GetAttributeDelegates.Add("Device", GetDeviceName);
            GetAttributeDelegates.Add("DeviceId", GetDeviceId);
            GetAttributeDelegates.Add("Manufacturer", GetDeviceManufacturer);
            GetAttributeDelegates.Add("Port", GetDevicePort);
            GetAttributeDelegates.Add("DisplayName", GetDeviceAlias);
            GetAttributeDelegates.Add("LastConnectionError", GetErrorReason);
            GetAttributeDelegates.Add("DeviceConnectionEstablished", GetDeviceConnEstablished);
            GetAttributeDelegates.Add("AppConnectionEstablished", GetAppConnEstablished);
            GetAttributeDelegates.Add("InvalidConnectionAttempts", GetInvalidConnAttempts);
            GetAttributeDelegates.Add("OSVersion", GetOSVersion);
            // "machinename" and "DisplayName" share the alias getter, and "osedition" and
            // "OSVersion" share the OS version getter, so each pair always returns the same value.
            GetAttributeDelegates.Add("machinename", GetDeviceAlias);
            GetAttributeDelegates.Add("osedition", GetOSVersion);
            // These two values do not depend on the device: remotesession is always true and
            // ranorexversion is the running Ranorex version as text.
            GetAttributeDelegates.Add("remotesession", ele => true);
            GetAttributeDelegates.Add("ranorexversion", ele => RanorexEnvironment.RanorexVersion.ToString());
        }

        private void InitInvokeActionDelegates()
        {
            // The start action is keyed by StartAppAction.ActionName, while the other two are
            // keyed by literal names.
            InvokeActionDelegates.Add(StartAppAction.ActionName, ActionStartApplication);
            InvokeActionDelegates.Add("FetchStartableApps", ActionFetchStartableApps);
            InvokeActionDelegates.Add("CloseApplication", ActionCloseApplication);
        }

        private object GetDeviceAlias(Element element)
        {
            return MobileDevice.DisplayName;
        }

        private object GetPlattformAttribute(Element element)
        {
            return MobileDevice.DevicePlattform;
        }

        private object GetDeviceName(Element element)
        {
            return MobileDevice.DeviceName;
        }

        private object GetDeviceId(Element element)
        {
            return MobileDevice.DeviceId;
        }

        private object GetDeviceManufacturer(Element element)
        {
            return MobileDevice.DeviceManufacturer;
        }

        private object GetDevicePort(Element element)
        {
            return MobileDevice.Port;
        }

        private object GetErrorReason(Element element)
        {
            return MobileDevice.ErrorReason;
        }

        private object GetInvalidConnAttempts(Element ele)
        {
            return MobileDevice.InvalidConnectAttempts;
        }

        private object GetDeviceConnEstablished(Element ele)
        {
            // The check compares the numeric values of the enum, so it is true for DeviceConnected
            // and for any state whose numeric value is larger; it depends on the order of
            // ChannelState values.
            return (int)MobileDevice.Status >= (int)ChannelState.DeviceConnected;
        }

        private object GetAppConnEstablished(Element ele)
        {
            // Same numeric comparison, with AppConnected as the lower bound.
            return (int)MobileDevice.Status >= (int)ChannelState.AppConnected;
        }

        private object GetOSVersion(Element ele)
        {
            try
            {
                // Any exception from reading the remote info is swallowed, and the NotAvailable
                // resource text is returned in its place.
                return MobileDevice.RemoteInfo.VersionText;
            }
            catch
            {
                return MobileResources.NotAvailable;
            }
        }

        private Bitmap CaptureScreenshotInternal()
        {
            // Both public screenshot methods end here, so each call asks the device for a new
            // bitmap.
            return MobileDevice.GetScreenshot();
        }
    }
}
