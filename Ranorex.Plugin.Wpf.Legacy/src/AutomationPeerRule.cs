/*
 * Derives a role for a WPF element from the control type its UI Automation peer reports. GetRole
 * checks AutomationPeerAvailable, makes sure an Application object exists, creates the peer on the
 * element's dispatcher thread, and maps its AutomationControlType through a fixed switch. Custom
 * control types fall back to GetCustomRool, which picks a role from the first pattern the peer
 * supports. A missing peer, or a type or pattern with no mapping, gives RanorexRole.Unknown. Every
 * peer call goes through the element's Dispatcher, because WPF objects may only be used on their
 * owning thread.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using Ranorex.Plugin.Wpf;

namespace Ranorex.Plugin.Wpf
{
    internal class AutomationPeerRule : IRoleTypeRule
    {
        /// <summary>
        /// One shared instance; the rule keeps no fields, so one object serves every caller.
        /// </summary>
        public static readonly IRoleTypeRule Instance = new AutomationPeerRule();

        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            if (!AutomationPeerAvailable.IsAutomationPeerAvailable(dependencyObject))
            {
                return RanorexRole.Unknown;
            }

            // An Application is created only when none exists yet, so peers are built with an
            // application object present. OnExplicitShutdown keeps that object alive when windows
            // close; it ends only when Shutdown is called.
            if (Application.Current == null)
            {
                new Application().ShutdownMode = ShutdownMode.OnExplicitShutdown;
            }

            // Null when the object is not a UIElement or when creating the peer fails or throws;
            // both cases end as Unknown below.
            var automationPeer = CreateAutomationPeer(dependencyObject);
            if (automationPeer == null)
            {
                return RanorexRole.Unknown;
            }

            // Invoke runs GetAutomationControlType on the element's dispatcher thread and blocks
            // until it returns. Several control types share a role: Document, Group and Pane all
            // give Container, and DataGrid and Table both give Table.
            switch (dependencyObject.Dispatcher.Invoke(() => automationPeer.GetAutomationControlType()))
            {
                case AutomationControlType.Button:
                    return RanorexRole.Button;
                case AutomationControlType.Calendar:
                    return RanorexRole.DateTime;
                case AutomationControlType.CheckBox:
                    return RanorexRole.CheckBox;
                case AutomationControlType.ComboBox:
                    return RanorexRole.ComboBox;
                case AutomationControlType.DataGrid:
                    return RanorexRole.Table;
                case AutomationControlType.Document:
                    return RanorexRole.Container;
                case AutomationControlType.Edit:
                    return RanorexRole.Text;
                case AutomationControlType.Group:
                    return RanorexRole.Container;
                case AutomationControlType.Header:
                    return RanorexRole.Row;
                case AutomationControlType.HeaderItem:
                    return RanorexRole.Cell;
                case AutomationControlType.Hyperlink:
                    return RanorexRole.Link;
                case AutomationControlType.Image:
                    return RanorexRole.Picture;
                case AutomationControlType.List:
                    return RanorexRole.List;
                case AutomationControlType.ListItem:
                    return RanorexRole.ListItem;
                case AutomationControlType.Menu:
                    return RanorexRole.MenuBar;
                case AutomationControlType.MenuItem:
                    return RanorexRole.MenuItem;
                case AutomationControlType.Pane:
                    return RanorexRole.Container;
                case AutomationControlType.ProgressBar:
                    return RanorexRole.ProgressBar;
                case AutomationControlType.RadioButton:
                    return RanorexRole.RadioButton;
                case AutomationControlType.ScrollBar:
                    return RanorexRole.ScrollBar;
                case AutomationControlType.Separator:
                    return RanorexRole.Separator;
                case AutomationControlType.Slider:
                    return RanorexRole.Slider;
                case AutomationControlType.Spinner:
                    return RanorexRole.ProgressBar;
                case AutomationControlType.SplitButton:
                    return RanorexRole.Grip;
                case AutomationControlType.StatusBar:
                    return RanorexRole.StatusBar;
                case AutomationControlType.Tab:
                    return RanorexRole.TabPageList;
                case AutomationControlType.TabItem:
                    return RanorexRole.TabPage;
                case AutomationControlType.Table:
                    return RanorexRole.Table;
                case AutomationControlType.Text:
                    return RanorexRole.Text;
                case AutomationControlType.Thumb:
                    return RanorexRole.Grip;
                case AutomationControlType.TitleBar:
                    return RanorexRole.TitleBar;
                case AutomationControlType.ToolBar:
                    return RanorexRole.ToolBar;
                case AutomationControlType.ToolTip:
                    return RanorexRole.ToolTip;
                case AutomationControlType.Tree:
                    return RanorexRole.Tree;
                case AutomationControlType.TreeItem:
                    return RanorexRole.TreeItem;
                case AutomationControlType.Window:
                    return RanorexRole.Form;
                case AutomationControlType.Custom:
                    // Custom types have no fixed mapping, so the role comes from the peer's
                    // supported patterns, which are also queried on the dispatcher thread.
                    return dependencyObject.Dispatcher.Invoke(() => GetCustomRool(automationPeer));
                default:
                    return RanorexRole.Unknown;
            }
        }

        /// <summary>
        /// Walks PatternInterface values in the order Enum.GetValues returns them, which is
        /// ascending underlying value, and stops at the first pattern for which the peer returns
        /// non-null. That first pattern alone decides the role. If PatternToRole maps it to
        /// Unknown, as with Invoke, the result is Unknown even when a later mapped pattern such as
        /// Toggle is also supported. A peer with no supported pattern also gives Unknown.
        /// </summary>
        private static RanorexRole GetCustomRool(AutomationPeer peer)
        {
            var values = global::System.Enum.GetValues(typeof(PatternInterface));
            foreach (PatternInterface item in values)
            {
                var pattern = peer.GetPattern(item);
                if (pattern != null)
                {
                    return PatternToRole(item);
                }
            }

            return RanorexRole.Unknown;
        }

        /// <summary>
        /// Grid, Window and Dock give Container, GridItem and TableItem give Cell, Table gives
        /// Table, Toggle gives CheckBox and Text gives Text. The Invoke through ExpandCollapse
        /// cases, and every unlisted pattern, keep the Unknown set at the start.
        /// </summary>
        private static RanorexRole PatternToRole(PatternInterface pattern)
        {
            var result = RanorexRole.Unknown;
            switch (pattern)
            {
                case PatternInterface.Grid:
                    result = RanorexRole.Container;
                    break;
                case PatternInterface.GridItem:
                    result = RanorexRole.Cell;
                    break;
                case PatternInterface.Window:
                    result = RanorexRole.Container;
                    break;
                case PatternInterface.Dock:
                    result = RanorexRole.Container;
                    break;
                case PatternInterface.Table:
                    result = RanorexRole.Table;
                    break;
                case PatternInterface.TableItem:
                    result = RanorexRole.Cell;
                    break;
                case PatternInterface.Toggle:
                    result = RanorexRole.CheckBox;
                    break;
                case PatternInterface.Text:
                    result = RanorexRole.Text;
                    break;
                case PatternInterface.Invoke:
                case PatternInterface.Selection:
                case PatternInterface.Value:
                case PatternInterface.RangeValue:
                case PatternInterface.Scroll:
                case PatternInterface.ScrollItem:
                case PatternInterface.ExpandCollapse:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Only UIElement instances get a peer; other DependencyObjects return null. The outer
        /// catch covers failures of the Invoke call itself, while GetPeer catches exceptions thrown
        /// during peer creation on the dispatcher thread.
        /// </summary>
        private static AutomationPeer CreateAutomationPeer(DependencyObject dependencyObject)
        {
            if (!(dependencyObject is UIElement uiElement))
            {
                return null;
            }

            try
            {
                return dependencyObject.Dispatcher.Invoke(() => GetPeer(uiElement)) as AutomationPeer;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Exceptions from peer creation become null, so a control whose peer creation throws is
        /// treated as having no peer.
        /// </summary>
        private static AutomationPeer GetPeer(UIElement uiElement)
        {
            try
            {
                return UIElementAutomationPeer.CreatePeerForElement(uiElement);
            }
            catch
            {
                return null;
            }
        }
    }
}
