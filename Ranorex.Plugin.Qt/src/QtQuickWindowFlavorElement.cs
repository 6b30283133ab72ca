/*
 * Represents a top-level Qt Quick window by pairing its native Win32 window with the Qt Quick
 * object it hosts. The native window answers geometry, visibility, enabled and focus state,
 * validity, and window-level attributes and actions. Naming, app information and every other
 * request fall through an ordered chain: app info, then the native window's generic handlers, then
 * the Qt Quick base class. Hit-testing uses InternalGetChildLineageFromPoint, a static routine
 * that accepts any Qt Quick root. It asks the Quick proxy for the item chain under a point, builds
 * parent-linked elements, and trims the chain to the items that contain the point.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using NLog;
using Ranorex.Core;
using _Role_ = Ranorex.Core.Role;
using Ranorex.Core.Testing;
using Ranorex.Core.WinApi;
using Ranorex.QtInjector;

namespace Ranorex.Plugin
{
    public class QtQuickWindowFlavorElement : QtQuickFlavorElement

    {
		private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The native top-level window hosting the Qt Quick scene; rectangle, state and
        /// window-level actions come from it rather than from the Qt side.
        /// </summary>
        private readonly Win32FlavorElement nativeWindow;
        private readonly QtAppInfo          appInfo;

        /// <summary>
        /// nativeWindow is passed to the base constructor twice, so two of the base's element slots
        /// hold the same window.
        /// </summary>
        internal QtQuickWindowFlavorElement(Win32FlavorElement nativeWindow,
                                            IQtBaseAutomation qtBase,
                                            IQtQuickAutomation qtQuick,
                                            string appInfo,
                                            ObjInfo objInfo)
            : base(qtBase, qtQuick, nativeWindow, nativeWindow, objInfo)
        {
            this.nativeWindow = nativeWindow;

            // The app info string is parsed once here; GetAttributeValue consults the result for
            // any attribute name not routed elsewhere.
            this.appInfo      = new (appInfo);
        }

        public override Win32FlavorElement Win32FlavorElement => this.nativeWindow;

        public override bool Valid
        {
            get
            {
                // Checked first so that base.Valid is only consulted while the native window still
                // exists.
                if (!this.nativeWindow.Valid)
                    return false;
                 
                return base.Valid;
            }
        }

        public override Rectangle ElementRectangle => this.nativeWindow.ElementRectangle;

        public override bool Visible => nativeWindow.Visible;
        public override bool Enabled => nativeWindow.Enabled;
        public override bool HasFocus => nativeWindow.HasFocus;

        public override void GetElementCapabilities(Element parent, out _Role_ role, out string[] capabilities, out string preferredCap)
        {
            // A window counts as a popup only when both WS_POPUP and WS_EX_NOACTIVATE are set; a
            // popup-styled window without the no-activate style is still reported as a Form.
            bool isPopup = (Win32.GetWindowStyle(this.nativeWindow.Handle) & Win32.WS_POPUP) != 0 &&
                           (Win32.GetWindowExtendedStyle(this.nativeWindow.Handle) & Win32.WS_EX_NOACTIVATE) != 0;


            this.MapClassToRole(out var mappedClazz);

            if (isPopup)
                {
                // Among popups, only the mapped class QQuickMenuPopupWindow becomes a ContextMenu;
                // every other popup is a Container.
                role = mappedClazz == "QQuickMenuPopupWindow" 
                    ? _Role_.ContextMenu
                    : _Role_.Container;
            }
            else
            {
                role = _Role_.Form;
            }

            capabilities  = new[] { "qtelement", "qtwindow", "nativewindow" };
            // The preferred capability is the role name, so it is Form, ContextMenu or Container.
            preferredCap = role.Name;
        }


        public override bool EnsureVisible()
        {
            return this.nativeWindow.EnsureVisible();
        }

        public override object? GetAttributeValue(Element element, string name)
        {
            // Window-level attributes title, state, active and appicon are read straight from the
            // native window.
            if (name == "title")
            {
                return this.nativeWindow.GetAttributeValue(element, name);
            }

            if (name == "state")
            {
                return this.nativeWindow.GetAttributeValue(element, name);
            }

            if (name == "active")
            {
                return this.nativeWindow.GetAttributeValue(element, name);
            }

            if (name == "appicon")
            {
                return this.nativeWindow.GetAttributeValue(element, name);
            }
            
            if (name == "name")
            {
                return base.GetAttributeValue(element, name);
            }

            // The current tooltip is always reported as null for this window element.
            if (name == "currenttooltip")
            {
                return null;
            }

            // Remaining names are tried in order: app info, then the native window's generic
            // lookup, then the Qt base implementation; the first non-null or handled answer wins.
            var res = this.appInfo.GetAttributeValue(element, name);
            if (res != null)
                return res;

            if (this.nativeWindow.NativeWindowGetAttributeValue(element, name, out var nativeRes))
                return nativeRes;
            
            return base.GetAttributeValue(element, name);
        }

        public override bool CanReplace(FlavorElement elem)
        {
            // Two elements are interchangeable when the other resolves to a Win32 element with the
            // same window handle; an element without a Win32 equivalent never matches.
            if (elem.AsEquivalentWin32FlavorElement() is { } win32Elem)
            {
                return this.nativeWindow.Handle == win32Elem.Handle;
            }

            return false;
        }

        public override object? InvokeAction(Element element, string name, object[]? args)
        {
            // activate, close, move and resize act on the native window; other names go to its
            // generic handler and, if unhandled, to the Qt base.
            if (name == "activate")
            {
                return this.nativeWindow.InvokeAction(element, name, args);
            }

            if (name == "close")
            {
                return this.nativeWindow.InvokeAction(element, name, args);
            }

            if (name == "move")
            {
                return this.nativeWindow.InvokeAction(element, name, args);
            }

            if (name == "resize")
            {
                return this.nativeWindow.InvokeAction(element, name, args);
            }

            if (this.nativeWindow.NativeWindowInvokeAction(element, name, args, out var nativeRes))
                return nativeRes;

            return base.InvokeAction(element, name, args);
        }

        public override void SetAttributeValue(Element element, string name, object? value)
        {
            // state is written through the native window; other names go to the native generic
            // setter, and only when it reports unhandled to the base.
            if (name == "state")
            {
                this.nativeWindow.SetAttributeValue(element, name, value);
                return;
            }

            if (this.nativeWindow.NativeWindowSetAttributeValue(element, name, value))
                return;

            base.SetAttributeValue(element, name, value);
        }
                
        public override LinkedList<FlavorElement>? GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            return InternalGetChildLineageFromPoint(this, screenLocation, out refineMode);
         }

        /// <summary>
        /// Returns the chain of Qt Quick items under a screen point, from outermost to innermost.
        /// Returns null when there is no Quick proxy, when the proxy returns no list, or when any
        /// exception is thrown, which is logged as a warning.
        /// </summary>
        internal static LinkedList<FlavorElement>? InternalGetChildLineageFromPoint(QtQuickFlavorElement root, Point screenLocation, out FindRefineMode refineMode)
        {
            refineMode = FindRefineMode.SearchHierarchy;

            var quickProxy = root.QtQuickProxy;
            if (quickProxy != null)
            {
                // When the quickfiltered setting is on, items accepted by IsQuickItemFiltered are
                // skipped and descent stops below classes whose children are filtered.
                bool filtered = Configuration.Current.Get<bool>("plugins.qt.quickfiltered");

				var result = new LinkedList<FlavorElement>();
                try
                {
                    // Items are located relative to the widget container if there is one,
                    // otherwise relative to the root container's client rectangle. Example: screen
                    // point (500, 300) with offset origin (100, 50) is sent as (400, 250).
                    var offset = root.WidgetContainer?.ElementRectangle ?? root.RootContainer.ElementClientRectangle;

                    var itemList = quickProxy.GetItemFromPoint(root.ElemId, screenLocation.X - offset.X,
                                                                            screenLocation.Y - offset.Y);

                    if (itemList == null)
                        return null;

                    var last = root;

                    foreach (var objInfo in itemList)
                    {
                        if (objInfo.Id == root.ElemId)
                        {
                            // reset to start at Window instance
                            result.Clear();
                        }

                        // A skipped item does not become the parent of the next one; last stays at
                        // the previously kept element.
                        if (filtered && QtFlavor.IsQuickItemFiltered(last, objInfo))
                            continue;

                        // Each new element is parented to the previously kept element, so the list
                        // forms a parent chain starting at root.
                        var flavorElement = new QtQuickFlavorElement(root.QtBaseProxy, quickProxy, last, root.RootContainer, objInfo);
                        result.AddLast(flavorElement);

                        if(filtered)
                        {
                            flavorElement.MapClassToRole(out string mappedClazz);

                            // Descent stops here: items deeper than a class whose children are
                            // filtered are not added.
                            if(AreChildrenFiltered(mappedClazz))                                
                                break;
                        }

                        last = flavorElement;
                    }

                    // Trims from the innermost end until the deepest remaining item actually
                    // contains the point; if none does, an empty list is returned rather than
                    // null.
                    while (result.Count > 0)
                    {
                        if (result.Last!.Value
                                   .ElementRectangle.Contains(screenLocation))
                            break;

                        result.RemoveLast();
                    }
                    
                    // The deepest item can request geometric SearchAll refinement instead of the
                    // default SearchHierarchy.
                    if (result.Count > 0 && result.Last!.Value.ForceGeometricSearchAll)
                    {
                        refineMode = FindRefineMode.SearchAll;
                    }

                    return result;
                }
                catch (Exception ex)
                {
                    logger.Warn(() => "QtQuick GetChildLineageFromPoint failed with: " + ex);
                }
            }

            return null;
        }

        protected override object?[] GetRuntimeTokenValues()
        {
            // The identity token is the qtwindow tag plus the native window handle, so it follows
            // the window handle.
            return [
                       "qtwindow",
                       this.nativeWindow.Handle
                   ];
        }
    }
}
