/*
 * Defines role rules that each inspect a DependencyObject and return a RanorexRole, or Unknown to
 * let the next rule in RoleTypeGuesser decide. Each rule exposes a static Instance used as a
 * shared singleton. AutomationPeerRule applies only to types whose full name starts with
 * "Telerik." or "Infragistics.". It creates the element's UI Automation peer on the object's
 * dispatcher thread and maps its control type, falling back to the peer's supported patterns for
 * Custom. The remaining rules test the CLR type, the short type-name suffix, or the types from
 * TypeHelper.GetInheritanceHierarchy. AutomationPeerAvailable keeps process-wide state so Telerik
 * automation is switched on at most once.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    internal static class AutomationPeerAvailable
    {
        /// <summary>
        /// Null means activation has not been attempted. The flag is set only when the first
        /// Telerik object arrives, and once it holds true or false it is never re-evaluated.
        /// </summary>
        private static bool? telerikAutomationPeerActivated;

        internal static bool IsAutomationPeerAvailable(DependencyObject depo)
        {
            if (telerikAutomationPeerActivated == null && IsTelerikDepoObject(depo))
            {
                telerikAutomationPeerActivated = ActivateTelerikAutomationIfPossible();
            }
            // The result depends only on the vendor prefix, not on whether Telerik activation
            // succeeded.
            return IsInfragisticDepoObject(depo) || IsTelerikDepoObject(depo);
        }

        private static bool ActivateTelerikAutomationIfPossible()
        {
            try
            {
                // Only assemblies already loaded into the current AppDomain are searched, matched
                // by simple name. If the assembly is not loaded yet, the method returns false.
                var telerikAssembly = AppDomain.CurrentDomain.GetAssemblies()
                    .FirstOrDefault(a => a.GetName().Name == "Telerik.Windows.Controls");
                if (telerikAssembly != null)
                {
                    var automationManager = telerikAssembly.GetTypes()
                        .FirstOrDefault(auto => auto.FullName == "Telerik.Windows.Automation.Peers.AutomationManager");
                    if (automationManager != null)
                    {
                        var automationMode = automationManager.GetProperties(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
                            .FirstOrDefault(n => n.Name == "AutomationMode");
                        if (automationMode != null)
                        {
                            // Passes a null target because the property is static, and writes the
                            // value 3 to it.
                            automationMode.SetValue(null, 3, null);
                            return true;
                        }
                    }
                }
            }
            catch(Exception ex) 
            {
                // Any exception here, such as a type-load failure from GetTypes, is traced and the
                // method reports false instead of propagating.
                Trace.WriteLine(string.Format("{0}.ActivateTelerikAutomationIfPossible exception: {1}", nameof(AutomationPeerAvailable), ex));
            }
            return false;
        }

        private static bool IsTelerikDepoObject(DependencyObject dependencyObject)
        {
            return dependencyObject.GetType().FullName.StartsWith("Telerik.");
        }

        private static bool IsInfragisticDepoObject(DependencyObject dependencyObject)
        {
            return dependencyObject.GetType().FullName.StartsWith("Infragistics.");
        }
    }

    internal class AutomationPeerRule : IRoleTypeRule
    {
        public static readonly IRoleTypeRule Instance = new AutomationPeerRule();

        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            if (!AutomationPeerAvailable.IsAutomationPeerAvailable(dependencyObject))
                return RanorexRole.Unknown;

            // Creating an Application registers it as Application.Current, which the next line
            // relies on. OnExplicitShutdown keeps it alive until Shutdown is called rather than
            // ending it when windows close.
            if (Application.Current == null)
            {
                new Application();
                Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            }

            var peer = CreateAutomationPeer(dependencyObject);
            if (peer == null)
            {
                return RanorexRole.Unknown;
            }

            // AutomationPeer is a DispatcherObject, so its control type is read on the element's
            // dispatcher thread. Document, Group and Pane all collapse to Container, and Thumb and
            // SplitButton both become Grip. Control types not listed fall to default and return
            // Unknown so later rules can try.
            switch (dependencyObject.Dispatcher.Invoke(() => peer.GetAutomationControlType()))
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
                    return dependencyObject.Dispatcher.Invoke(() => GetCustomRool(peer));
                default:
                    return RanorexRole.Unknown;
            }
        }

        /// <summary>
        /// Checks patterns in Enum.GetValues order, which is ascending value. The first supported
        /// pattern decides the result, even when PatternToRole maps it to Unknown, and later
        /// patterns are then not examined. A peer with no supported pattern yields Unknown.
        /// </summary>
        private static RanorexRole GetCustomRool(AutomationPeer peer)
        {
            var patterns = Enum.GetValues(typeof(PatternInterface));
            foreach (PatternInterface pattern in patterns)
            {
                if (peer.GetPattern(pattern) != null)
                {
                    return PatternToRole(pattern);
                }
            }
            return RanorexRole.Unknown;
        }

        /// <summary>
        /// Only Grid, GridItem, Window, Dock, Table, TableItem, Toggle and Text produce a role. The
        /// explicitly listed interaction patterns break with result still Unknown, so they end up
        /// the same as the default branch.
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
                case PatternInterface.MultipleView:
                case PatternInterface.SelectionItem:
                case PatternInterface.Transform:
                    break;
                default:
                    return RanorexRole.Unknown;
            }

            return result;
        }

        /// <summary>
        /// Non-UIElement objects get no peer. Exceptions from the dispatcher call are swallowed and
        /// reported as null, and the null-forgiving operator does not change a null returned by
        /// GetPeer.
        /// </summary>
        private static AutomationPeer? CreateAutomationPeer(DependencyObject dependencyObject)
        {
            if (dependencyObject is not UIElement element)
            {
                return null;
            }

            try
            {
                return dependencyObject.Dispatcher.Invoke(() => GetPeer(element))!;
            }
            catch
            {
                return null;
            }
        }

        private static AutomationPeer? GetPeer(UIElement element)
        {
            try
            {
                // Returns the element's existing peer or creates one through its
                // OnCreateAutomationPeer. An element that provides no peer gives null, which the
                // caller maps to Unknown.
                return UIElementAutomationPeer.CreatePeerForElement(element);
            }
            catch
            {
                return null;
            }
        }
    }

    internal class ButtonRoleTypeRule : IRoleTypeRule
    {
        public static readonly IRoleTypeRule Instance = new ButtonRoleTypeRule();

        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            // DataGridColumnHeader derives from ButtonBase but is excluded here and in the
            // ColumnHeader suffix test below. This lets it reach CellRoleTypeRule, which can
            // classify it as Cell.
            if (dependencyObject is ButtonBase)
            {
                if (dependencyObject.GetType().FullName !=
                    "System.Windows.Controls.Primitives.DataGridColumnHeader")
                    return RanorexRole.Button;
            }

            // These suffix tests use the short type name. For example, a type named "SaveButtons"
            // fails the "Button" test but matches "Buttons", and "RowHeader" names become Button
            // before CellRoleTypeRule runs.
            if (dependencyObject.GetType().Name.EndsWith("RibbonTabHeader"))
                return RanorexRole.Button;
            if (dependencyObject.GetType().Name.EndsWith("Navigator"))
                return RanorexRole.Button;
            if (dependencyObject.GetType().Name.EndsWith("Button"))
                return RanorexRole.Button;
            if (dependencyObject.GetType().Name.EndsWith("Buttons"))
                return RanorexRole.Button;
            if (dependencyObject.GetType().Name.EndsWith("RowHeader"))
                return RanorexRole.Button;
            if (dependencyObject.GetType().Name.EndsWith("ColumnHeader") && dependencyObject.GetType().FullName != "System.Windows.Controls.Primitives.DataGridColumnHeader")
                return RanorexRole.Button;
            if (dependencyObject.GetType().Name.EndsWith("ButtonControl"))
                return RanorexRole.Button;

            // These checks match base types from TypeHelper.GetInheritanceHierarchy by short name,
            // full name, or an implemented interface looked up by its namespace-qualified name.
            if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => n == "FieldHeaderBase"))
                return RanorexRole.Button;

            if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Any(t => t.GetInterface("DevExpress.Mvvm.Native.IClickable") != null))
                return RanorexRole.Button;  // DevExpress, etc

            if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => n == "TileArrowControl"))
                return RanorexRole.Button;

            if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.FullName).Any(n => n == "DevExpress.Xpf.Bars.BarButtonItemLinkControl"))
                return RanorexRole.Button; // DevExpress, etc

            return RanorexRole.Unknown;
        }
    }

    internal class CellRoleTypeRule : IRoleTypeRule
    {
        public static readonly IRoleTypeRule Instance = new CellRoleTypeRule();

        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            // A name such as "GridCellControl" does not end with "Cell", so it falls to the next
            // test and becomes ListItem rather than Cell.
            if (dependencyObject.GetType().Name.EndsWith("Cell"))
                return RanorexRole.Cell;
            if (dependencyObject.GetType().Name.EndsWith("CellControl"))
                return RanorexRole.ListItem;
            if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => n == "CellEditor"))
                return RanorexRole.Cell;
            // A column header counts as Cell only while its Column property is non-null, which is
            // why RoleTypeGuesser skips the cache for this type. Without a Column, the header
            // falls through to later rules.
            if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.FullName).Any(n => n == "System.Windows.Controls.Primitives.DataGridColumnHeader") 
                && GetPropValue(dependencyObject, "Column") != null)
                return RanorexRole.Cell;
            if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => n == "RowColumnHeadingBase"))
                return RanorexRole.Cell;
            return RanorexRole.Unknown;
        }

        private static object? GetPropValue(object? src, string propName)
        {
            // Reads a public instance property by reflection and returns null when the source is
            // null or the property does not exist.
            return src?.GetType().GetProperty(propName)?.GetValue(src, null);
        }
    }

    internal class CheckBoxTypeRule : IRoleTypeRule
    {
        public static readonly IRoleTypeRule Instance = new CheckBoxTypeRule();

        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            // The is test also accepts subclasses of CheckBox.
            return dependencyObject is CheckBox ? RanorexRole.CheckBox : RanorexRole.Unknown;
        }
    }

    internal class ColumnTypeRule : IRoleTypeRule
    {
        public static readonly IRoleTypeRule Instance = new ColumnTypeRule();

        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            // Any type whose short name ends with "Column" qualifies. Because this rule runs after
            // the cell and row rules, those rules claim their matches first.
            if (dependencyObject.GetType().Name.EndsWith("Column"))
                return RanorexRole.Column;

            return RanorexRole.Unknown;
        }
    }
}
