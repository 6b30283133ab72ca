/*
 * Represents a top-level Qt widget window bound to its native Win32 window. Window-level
 * attributes, actions, bounds and validity are taken from the native window. Application details
 * come from a QtAppInfo parsed from the app info string, and everything else comes from the base
 * Qt widget element. GetChildLineageFromPoint asks the widget automation for the widget chain
 * under a screen point and links each element to the previous one. When the deepest widget hosts
 * Qt Quick content, through a QWindowContainer or a QQuickWidget, the search continues into the
 * Quick items.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using NLog;
using Ranorex.Core;
using Ranorex.Libs;
using Ranorex.QtInjector;

namespace Ranorex.Plugin
{
    public class QtWidgetWindowFlavorElement : QtWidgetFlavorElement
    {
        readonly Win32FlavorElement nativeWindow;
        readonly QtAppInfo appInfo;

        internal QtWidgetWindowFlavorElement(Win32FlavorElement nativeWindow,
            IQtBaseAutomation qtBase, IQtWidgetAutomation qtWidget, string appInfo, ObjInfo objInfo) : base(
            qtBase, qtWidget, nativeWindow, nativeWindow, objInfo)
        {
            this.nativeWindow = nativeWindow;
            this.appInfo = new QtAppInfo(appInfo);
        }

        public override Win32FlavorElement Win32FlavorElement => nativeWindow;

        /// <summary>
        /// Valid only while both the native window and the Qt widget are valid.
        /// </summary>
        public override bool Valid => nativeWindow.Valid
                              && base.Valid;

        /// <summary>
        /// Bounds are the native window's full rectangle; ClientAreaScreenRectangle gives its
        /// client area instead.
        /// </summary>
        public override Rectangle ElementRectangle => ((FlavorElement)nativeWindow).ElementRectangle;

        public Rectangle ClientAreaScreenRectangle => nativeWindow.ElementClientRectangle;

        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities,
            out string preferredCap)
        {
            // A window counts as a dialog only if WS_POPUP and WS_EX_TOOLWINDOW are both set; a
            // popup without the tool-window style is still a Form.
            bool dialog = (Ranorex.Core.WinApi.Win32.GetWindowStyle(nativeWindow.Handle) & Ranorex.Core.WinApi.Win32.WS_POPUP) > 0 &&
                          (Ranorex.Core.WinApi.Win32.GetWindowExtendedStyle(nativeWindow.Handle) & Ranorex.Core.WinApi.Win32.WS_EX_TOOLWINDOW) !=
                          0;

            // Sets mappedClazz from the element's class list; the role choice below depends on it.
            MapClassToRole(clazzes, out mappedClazz);

            List<string> moreCaps = new List<string>();
            // For dialogs, QMenu maps to ContextMenu, QTipLabel maps to ToolTip and also gains a
            // "container" capability, and any other class maps to Container. Non-dialog windows
            // are Forms. The preferred capability is always the role's name.
            if (dialog)
            {
                if (mappedClazz == "QMenu")
                {
                    role = Role.ContextMenu;
                }
                else if (mappedClazz == "QTipLabel")
                {
                    role = Role.ToolTip;
                    moreCaps.Add("container");
                }
                else
                {
                    role = Role.Container;
                }
            }
            else
            {
                role = Role.Form;
            }

            capabilities = new string[] { "qtelement", "qtwindow", "nativewindow" }.Concat(moreCaps).ToArray();
            preferredCap = role.Name;
        }

        public override bool EnsureVisible()
        {
            return nativeWindow.EnsureVisible();
        }

        /// <summary>
        /// Order of lookup: four window attributes come straight from the native window; "name"
        /// skips the app info and native fallbacks; an empty tooltip is returned as null. After
        /// that, a non-null app info value wins, then the native window hook, then the base widget.
        /// </summary>
        public override object GetAttributeValue(Element element, string name)
        {
            if (name == "title")
            {
                return nativeWindow.GetAttributeValue(element, name);
            }

            if (name == "state")
            {
                return nativeWindow.GetAttributeValue(element, name);
            }

            if (name == "active")
            {
                return nativeWindow.GetAttributeValue(element, name);
            }

            if (name == "appicon")
            {
                return nativeWindow.GetAttributeValue(element, name);
            }

            if (name == "name")
            {
                return base.GetAttributeValue(element, name);
            }

            if (name == "currenttooltip")
            {
                // An empty tooltip string is turned into null.
                return EmptyToNull(GetWidgetProp<string>("#currenttooltip"));
            }

            var appInfoValue = appInfo.GetAttributeValue(element, name);
            if (appInfoValue != null)
            {
                return appInfoValue;
            }

            if (nativeWindow.NativeWindowGetAttributeValue(element, name, out var ret))
            {
                return ret;
            }

            return base.GetAttributeValue(element, name);
        }

        /// <summary>
        /// Any element whose equivalent Win32 element has the same window handle can replace this
        /// one; an element with no Win32 equivalent cannot.
        /// </summary>
        public override bool CanReplace(FlavorElement elem)
        {
            var winElem = elem.AsEquivalentWin32FlavorElement();
            return (winElem != null && nativeWindow.Handle == winElem.Handle);
        }

        public override object InvokeAction(Element element, string name, params object[] args)
        {
            // These four window actions always go to the native window. Other actions try the
            // native window hook first, then the base widget.
            if (name is "activate" or "close" or "move" or "resize")
            {
                return nativeWindow.InvokeAction(element, name, args);
            }

            if (nativeWindow.NativeWindowInvokeAction(element, name, args, out var ret))
            {
                return ret;
            }

            return base.InvokeAction(element, name, args);
        }

        public override void SetAttributeValue(Element element, string name, object value)
        {
            // "state" is always set on the native window; other names try the native hook, then
            // the base widget.
            if (name == "state")
            {
                nativeWindow.SetAttributeValue(element, name, value);
                return;
            }

            if (nativeWindow.NativeWindowSetAttributeValue(element, name, value))
            {
                return;
            }

            base.SetAttributeValue(element, name, value);
        }

        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation,
            out FindRefineMode refineMode)
        {
            // Defaults to SearchHierarchy. This changes to SearchAll if the deepest widget forces
            // a geometric search, and a Quick search below can overwrite it again.
            refineMode = FindRefineMode.SearchHierarchy;

            // Without widget automation there is nothing to search, so null is returned.
            if (qtWidget != null)
            {
                var childElements = new LinkedList<FlavorElement>();
                try
                {
                    // Screen coordinates are passed to the widget automation unchanged.
                    var cachedWidgets = qtWidget.GetWidgetFromPoint(id, screenLocation.X, screenLocation.Y);
                    if (cachedWidgets == null)
                    {
                        return null;
                    }

                    QtWidgetFlavorElement parent = this;
                    // Each created element becomes the parent of the next. A skipped widget leaves
                    // the parent unchanged, so its children attach to the nearest kept ancestor.
                    foreach (var cachedWidget in cachedWidgets)
                    {
                        // Don't create flavor elements for filtered widgets.
                        if (QtFlavor.IsWidgetFiltered(cachedWidget, parent))
                        {
                            continue;
                        }

                        // Don't create a flavor element for myself
                        if (cachedWidget.Id == id)
                        {
                            continue;
                        }

                        var innerElement =
                            new QtWidgetFlavorElement(qtBase, qtWidget, parent, nativeWindow, cachedWidget);
                        childElements.AddLast(innerElement);
                        parent = innerElement;
                    }

                    if (childElements.Count > 0 && childElements.Last.Value.ForceGeometricSearchAll)
                    {
                        refineMode = FindRefineMode.SearchAll;
                    }

                    // An empty chain leaves lastWidget null, so neither Quick branch runs.
                    var lastWidget = childElements.Last?.Value;

                    // Check if last element is window container.
                    if (lastWidget is QtWidgetFlavorElement qtWindowContainer
                        && qtWindowContainer.IsClazz("QWindowContainer"))
                    {
                        var quick = qtBase.GetQuickAutomation();

                        // The container's item pointer is resolved, and its first child is used as
                        // the Quick root. An empty child list throws here and ends in the catch
                        // below, which returns null.
                        var containedItem = (ObjPtr)quick.GetQuickProperty(qtWindowContainer.ElemId, "#itemfromwc");
                        var onlyRootItem = quick.GetChildren(containedItem.Value)[0];

                        var rootItem = new QtQuickFlavorElement(qtWindowContainer.QtBaseProxy, quick,
                            qtWindowContainer, qtWindowContainer.RootContainer,
                            QtFlavor.CreateObjInfo(qtWindowContainer, onlyRootItem.Id));
                        rootItem.WidgetContainer = qtWindowContainer;

                        // In this branch the root item itself is not added; only the items found
                        // beneath it are, and their refine mode replaces the one chosen above.
                        foreach (var foundElem in QtQuickWindowFlavorElement.InternalGetChildLineageFromPoint(
                                     rootItem, screenLocation, out refineMode))
                        {
                            childElements.AddLast(foundElem);
                        }
                    }

                    // Check if last element is a QQuickWidget.
                    if (lastWidget is QtWidgetFlavorElement quickContainer
                        && quickContainer.IsClazz("QQuickWidget"))
                    {
                        var quick = qtBase.GetQuickAutomation();

                        // For a QQuickWidget, the root item is added to the lineage before the
                        // items found beneath it.
                        var containedItem = (ObjPtr)quick.GetQuickProperty(quickContainer.ElemId, "#itemfromwidget");
                        var onlyRootItem = quick.GetChildren(containedItem.Value).First();

                        var rootItem = new QtQuickFlavorElement(quickContainer.QtBaseProxy, quick,
                            quickContainer, quickContainer.RootContainer,
                            QtFlavor.CreateObjInfo(quickContainer, onlyRootItem.Id))
                        {
                            WidgetContainer = quickContainer
                        };

                        childElements.AddLast(rootItem);

                        foreach (var foundElem in QtQuickWindowFlavorElement.InternalGetChildLineageFromPoint(
                                     rootItem, screenLocation, out refineMode))
                        {
                            childElements.AddLast(foundElem);
                        }
                    }

                    // A search that found no widgets still returns an empty list rather than null.
                    return childElements;
                }
                catch (Exception e)
                {
                    // Any failure is logged as a warning and the method returns null instead of a
                    // partial lineage.
                    logger.Warn(() => $"GetChildLineageFromPoint failed with: {e}");
                }
            }

            return null;
        }

        protected override object[] GetRuntimeTokenValues()
        {
            // The runtime token pairs a fixed kind string with the native window handle.
            return new object[] { "qtwindow", nativeWindow.Handle };
        }

        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
    }
}
