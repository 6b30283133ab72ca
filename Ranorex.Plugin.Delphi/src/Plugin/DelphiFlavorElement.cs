/*
 * Adapts one Delphi control in the target process to the flavor element model. Each instance keeps
 * the window handle used for proxy calls, the remote object pointer and the IDelphiAutomation
 * proxy, plus an optional Win32 element for the same window. State queries check the Win32 element
 * first and fall back to proxy calls, which take fetch options built from this element and its
 * Parent chain. Child elements are created through CreateFlavorElement, which settles the handle
 * and the Win32 element before construction.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using WORD = System.UInt16;
using NLog;

using Ranorex.Core;
using Ranorex.Core.Injection;
using Ranorex.Core.Repository;
using Ranorex.DelphiInjector;
using Ranorex.Core.Testing;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Implements interface for delphi flavor element
    /// </summary>
    public partial class DelphiFlavorElement : FlavorElement,
                                       IWin32FlavorElementEquivalent
    {
        static readonly Logger logger = LogManager.GetCurrentClassLogger();
        #region Properties

        /// <summary>
        /// Parent links let FetchOptionsFactory walk upward through tree items and lookup combo
        /// boxes.
        /// </summary>
        internal readonly DelphiInjector.DelphiElement DelphiElement;
        internal readonly DelphiFlavorElement Parent;

        internal IntPtr InvokeHwnd { get; }
        /// <summary>
        /// Captured once from DelphiElement.Object and passed, together with InvokeHwnd, on every
        /// proxy call.
        /// </summary>
        internal IntPtr RemoteObjPtr { get; }
        internal IDelphiAutomation Proxy { get; }
        Win32FlavorElement IWin32FlavorElementEquivalent.Win32FlavorElement
        {
            get { return win32FlavorElement; }
        }

        protected Win32FlavorElement win32FlavorElement { get; }

        /// <summary>
        /// Descriptors are looked up by name for the Visible and Enabled reads and passed whole for
        /// other attribute reads.
        /// </summary>
        private List<AttributeDescriptor> attributes = new List<AttributeDescriptor>();

        #endregion

        /// <summary>
        /// Callers pass the handle that CreateWin32Element has already settled, so invokeHwnd is
        /// the control's own window when it has one.
        /// </summary>
        protected DelphiFlavorElement(IntPtr invokeHwnd, DelphiInjector.DelphiElement delphiElement, IDelphiAutomation proxy, Win32FlavorElement win32Element, DelphiFlavorElement parent)
            : base("delphi")
        {
            InvokeHwnd = invokeHwnd;
            DelphiElement = delphiElement;
            RemoteObjPtr = DelphiElement.Object;
            Proxy = proxy;
            // A DelphiOnly element drops the Win32 element, so every state query below takes the
            // proxy path.
            win32FlavorElement = DelphiElement.DelphiOnly ? null : win32Element;
            Parent = parent;
        }

        /// <summary>
        /// Example: if element.Handle is zero, hwnd becomes invokeHwnd and no Win32 element is
        /// created; otherwise the control's own handle is used for both.
        /// </summary>
        public static DelphiFlavorElement CreateFlavorElement(IntPtr invokeHwnd, DelphiInjector.DelphiElement element, IDelphiAutomation proxy, DelphiFlavorElement parent)
        {
            IntPtr hwnd = element.Handle;
            var win32 = CreateWin32Element(invokeHwnd, ref hwnd);
            return new DelphiFlavorElement(hwnd, element, proxy, win32, parent);
        }

        /// <summary>
        /// Gets whether this element is valid or not.
        /// </summary>
        public override bool Valid
        {
            // With no Win32 element, validity is judged by whether the invoke window still exists.
            get { return win32FlavorElement?.Valid ?? Win32FlavorElement.IsValidInternal(InvokeHwnd); }
        }

        /// <summary>
        /// Gets the display rectangle of the element in screen coordinates.
        /// </summary>
        public override Rectangle ElementRectangle
        {
            get { return InternalGetElementRectangle(); }
        }

        /// <summary>
        /// Gets whether <see cref="P:ElementRectangle"/> represents the client rectangle.
        /// </summary>
        public override bool IsClientRectangle
        {
            get { return false; }
        }

        public override bool Visible
        {
            get
            {
                // An attribute value from the Delphi side comes first. Only when it is null does
                // the Win32 answer, and then a direct "Visible" read, decide.
                var attributeValue = InternalGetAttributeValue("visible");
                if (attributeValue != null)
                {
                    return (bool)attributeValue;
                }
                if (UseWin32())
                {
                    var win32Visible = win32FlavorElement?.Visible;
                    if (win32Visible != null)
                    {
                        return win32Visible.Value;
                    }
                }
                var options = FetchOptionsFactory.Get(this, DelphiElement);
                // This last fallback converts whatever value comes back, so a null value gives
                // false.
                return Convert.ToBoolean(ValueTranslator.GetValue(InvokeHwnd, RemoteObjPtr, Proxy, "Visible", attributes.FirstOrDefault(a => a.Name == "Visible"), options).Value);
            }
        }

        public override bool HasFocus
        {
            get
            {
                var win32Has = win32FlavorElement?.HasFocus;
                if (win32Has != null)
                {
                    return win32Has.Value;
                }
                var options = FetchOptionsFactory.Get(this, DelphiElement);
                // The Delphi "Focused" method is called with no arguments. An error or a null
                // result counts as not focused.
                var focusedResult = Proxy.Invoke(InvokeHwnd, RemoteObjPtr, "Focused", new DelphiValue[] { }, options);
                if (focusedResult.HasError)
                {
                    logger.Debug("Could not Invoke 'Focused' method: " + focusedResult.ErrorMessage);
                    return false;
                }
                if (focusedResult.Value.Value == null)
                {
                    return false;
                }
                // Only an Int64 value of 1 means focused.
                return (Int64)focusedResult.Value.Value == 1;
            }
        }

        /// <summary>
        /// Gets whether this element is Enabled or not.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                var win32Enabled = win32FlavorElement?.Enabled;
                if (win32Enabled != null)
                {
                    return win32Enabled.Value;
                }
                var options = FetchOptionsFactory.Get(this, DelphiElement);
                var enabledResult = ValueTranslator.GetValue(InvokeHwnd, RemoteObjPtr, Proxy, "Enabled", this.attributes.FirstOrDefault(a => a.Name == "Enabled"), options);
                // A read that succeeds but returns no value is treated as enabled, so controls
                // without the property are not reported disabled.
                if (enabledResult.IsOk && enabledResult.Value == null)
                {
                    return true;
                }
                return Convert.ToBoolean(enabledResult.Value);
            }
        }

        /// <summary>
        /// Ensures the Element is visible.
        /// </summary>
        /// <returns>True when the Element is visible;
        /// False the Element failed to get visible.</returns>
        public override bool EnsureVisible()
        {
            // The Win32 attempt runs first and "Show" is still invoked. The element counts as
            // visible if either step shows it.
            var win32EnsureVisible = this.win32FlavorElement?.EnsureVisible() ?? false;
            var options = FetchOptionsFactory.Get(this, DelphiElement);
            Proxy.Invoke(InvokeHwnd, RemoteObjPtr, "Show", new DelphiValue[] { }, options);

            return win32EnsureVisible || Visible;
        }

        /// <summary>
        /// Gives the <see cref="FlavorElement"/> input focus.
        /// </summary>
        public override void Focus()
        {
            if (win32FlavorElement != null)
            {
                win32FlavorElement.Focus();
                return;
            }

            var options = FetchOptionsFactory.Get(this, DelphiElement);
            Proxy.TrySetFocus(InvokeHwnd, RemoteObjPtr, options);
        }

        public override object GetAttributeValue(Element element, string name)
        {
            // Lookup order is Delphi-specific values, then Delphi attributes, then Win32
            // attributes.
            var delphiValue = GetDelphiValue(element, name);
            if (delphiValue != null)
            {
                return delphiValue;
            }
            var iName = InternalGetAttributeValue(name);
            if (iName != null)
            {
                return iName;
            }
            if (UseWin32())
            {
                if (win32FlavorElement != null)
                {
                    var value = win32FlavorElement.GetAttributeValue(element, name);
                    // An empty Win32 string is skipped so it does not hide the null result of the
                    // Delphi lookup.
                    if (value is string)
                    {
                        if (!String.IsNullOrEmpty(value as string))
                        {
                            return value;
                        }
                    }
                    else if (value != null)
                    {
                        return value;
                    }
                }
            }
            // When this line is reached, iName is null.
            return iName;
        }

        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            refineMode = FindRefineMode.None;
            LinkedList<FlavorElement> ll = new LinkedList<FlavorElement>();
            // The proxy resolves the point inside this element's remote object. An error or a
            // missing lineage returns null, not an empty list.
            var lineage = Proxy.GetLineageFromPoint(InvokeHwnd, RemoteObjPtr, screenLocation.X, screenLocation.Y);
            if (lineage.HasError || lineage.Value == null)
            {
                refineMode = FindRefineMode.None;
                return null;
            }
            DelphiFlavorElement lastElem = null;
            // The list is walked in reverse. Each new element gets the one created before it as
            // Parent, so the first one has no parent and later entries nest under it.
            foreach (var dele in lineage.Value.AsEnumerable().Reverse())
            {

                lastElem = CreateFlavorElement(InvokeHwnd, dele, Proxy, lastElem);
                ll.AddLast(lastElem);
            }
            return ll;
        }

        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            // The preferred capability is the mapped role's name. The capabilities are
            // "nativewindow" when a Win32 element exists, plus "delphielement".
            role = new DelphiRoleMapping().GetRanorexRole(DelphiElement);

            var caps = new List<string>(GetDefaultCapabilities()) { "delphielement" };

            capabilities = caps.ToArray();
            preferredCap = role.Name;
        }

        /// <summary>
        /// Executes supported actions like click, type, check, select, etc. on the
        /// corresponding <see cref="Element"/>.
        /// </summary>
        /// <param name="element">The element on which the action takes place.</param>
        /// <param name="name">Name of the action.</param>
        /// <param name="args">Array of parameters.</param>
        /// <returns>The return value of the action.</returns>
        public override object InvokeAction(Element element, string name, object[] args)
        {
            // Menus are handled entirely by the Win32 element. Without one, the result is null.
            if (Role == RoleType.Menu)
            {
                return win32FlavorElement?.InvokeAction(element, name, args);
            }
            if (name == "press")
            {
                // The generic "press" action maps onto the Delphi "Click" method.
                name = "Click";
            }
            if (element.Role == Core.Role.RadioButton && name == "select")
            {
                element.SetAttributeValue("Checked", true);
                return null;
            }
            // For tree items, any action name only selects the item.
            if (element.Role == Core.Role.TreeItem)
            {
                element.SetAttributeValue("Selected", true);
                return null;
            }
            if (element.Role == Core.Role.Text && name == "select")
            {
                // args[0] is the selection start and args[1] its length. Both are written without
                // fetch options.
                ValueTranslator.SetValue(InvokeHwnd, RemoteObjPtr, Proxy, "selstart", (int)args[0], null);
                ValueTranslator.SetValue(InvokeHwnd, RemoteObjPtr, Proxy, "sellength", (int)args[1], null);
                return null;
            }
            if (element.Role == Core.Role.Link && name == "open")
            {
                //we need to perform an actual mouseclick as this link will probably be used to open a Delphi application
                Proxy.PerformClick(InvokeHwnd, RemoteObjPtr);
            }
            // After the link click, the action is still invoked by name through the proxy.
            return InternalInvokeAction(name, args);
        }
        public override void SetAttributeValue(Element element, string name, object value)
        {
#pragma warning disable 0612
            var options = FetchOptionsFactory.Get(this, DelphiElement);

            ValueTranslator.SetValue(InvokeHwnd, RemoteObjPtr, Proxy, name, value, options);
#pragma warning restore 0612
        }
        #region Internal or protected methods

        /// <summary>
        /// hwnd is passed by ref so the caller learns which handle to use. A zero hwnd is replaced
        /// by invokeHwnd, and null is returned for the Win32 element.
        /// </summary>
        protected static Win32FlavorElement CreateWin32Element(IntPtr invokeHwnd, ref IntPtr hwnd)
        {
            Win32FlavorElement win32 = null;
            if (hwnd != IntPtr.Zero)
            {
                FindRefineMode refineMode;
                TechnologyLimitation techLimitation;
                win32 = Win32Flavor.CreateFlavorElement(hwnd, out refineMode, out techLimitation) as Win32FlavorElement;
                if (win32 == null)
                {
                    // If the Win32 flavor does not produce a Win32FlavorElement, a plain one is
                    // built on the same handle.
                    win32 = new Win32FlavorElement(hwnd);
                }
            }
            else
            {
                hwnd = invokeHwnd;
            }
            return win32;
        }
        protected List<string> GetDefaultCapabilities()
        {
            var caps = new List<string>();

            if (win32FlavorElement != null)
            {
                caps.Add("nativewindow");
            }
            return caps;
        }

        private object InternalGetAttributeValue(string name)
        {
            // Item1 says whether the table lookup answered. If it did, Item2 is returned even when
            // it is null.
            var result = InternalGetTableValue(name);
            if (result.Item1)
            {
                return result.Item2;
            }
            var options = FetchOptionsFactory.Get(this, DelphiElement);

            var valResult = ValueTranslator.GetValue(InvokeHwnd, RemoteObjPtr, Proxy, name, attributes.ToArray(), options);
            // A failed read is only logged at debug level, and its Value is still returned to the
            // caller.
            if (valResult.HasError)
            {
                logger.Debug("Could not get attribute value: " + valResult.ErrorMessage);
            }

            return valResult.Value;
        }

        private object InternalInvokeAction(string name, object[] args)
        {
            var options = FetchOptionsFactory.Get(this, DelphiElement);
            // Arguments are converted into Delphi values for the named method. The result is
            // unwrapped to the raw inner value.
            var delargs = ValueTranslator.GetDelphiParameterValues(name, args);
            var invrsult = Proxy.Invoke(InvokeHwnd, RemoteObjPtr, name, delargs.ToArray(), options);
            return invrsult.Value.Value;
        }
        #endregion


    }
}
