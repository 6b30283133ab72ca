/*
 * Carries out named automation actions on a WPF DependencyObject. InvokeMethod first routes the
 * built-in names press, select, move, resize and activate to helpers. These helpers work through
 * UI Automation peer patterns, Window properties or selection properties. When a helper returns
 * null, meaning it does not apply, the call falls through to a reflection lookup of the object's
 * own public methods. Four further names drive a spreadsheet grid control recognised by its full
 * type name, reaching its types, methods, properties and indexer only through reflection on the
 * grid's own assembly. Results and failures come back as Res values, with exceptions converted
 * into WpfError.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Input;
using System.Windows.Interop;

using Ranorex.Plugin.Wpf.Core.Tools.StrategyTools;
using Ranorex.Plugin.Wpf.Core.Extensions;
using Ranorex.Libs.WinApi;
using Ranorex.Core.Contracts;

namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
    /// <summary>
    /// The DependecyObject action invokation operator.
    /// </summary>
    internal sealed class DepoActionOperator : IActionOperator
    {
        /// <summary>
        /// Full type name compared ordinally by IsGcSpreadGrid; only an object of exactly this
        /// runtime type takes the grid actions, and subclasses do not match.
        /// </summary>
        private const string GcSpreadGridTypeName = "GrapeCity.Windows.SpreadGrid.GcSpreadGrid";
        /// <summary>
        /// Action names that InvokeMethod dispatches to the grid helpers; they are compared
        /// case-sensitively, unlike the reflection lookup further down, which ignores case.
        /// </summary>
        private const string GcSpreadGridSelectCellMethodName = "GcSpreadGridSelectCell";
        private const string GcSpreadGridSetCellTextMethodName = "GcSpreadGridSetCellText";
        private const string GcSpreadGridGetCellDisplayBoundsMethodName = "GcSpreadGridGetCellDisplayBounds";
        private const string GcSpreadGridIsCellInViewMethodName = "GcSpreadGridIsCellInView";

        /// <summary>
        /// Built in the constructor from the reflection helper; TrySelectDepo uses it as its second
        /// selection strategy.
        /// </summary>
        private readonly WpfDirtySelection wpfSelection;
        private readonly TypeDescriberContext context;

        /// <summary>
        /// Constructs the action operator.
        /// </summary>
        public DepoActionOperator(WpfReflectionHelper wrh, TypeDescriberContext context)
        {
            wpfSelection = new WpfDirtySelection(wrh);
            this.context = context;
        }

        /// <summary>
        /// Set focus of the given <c>DependencyObject</c>.
        /// </summary>
        /// <param name="depo">DependencyObject to focus</param>
        /// <returns>Boolean value indicating the success of the operation</returns>
        public bool SetFocus(DependencyObject depo)
        {
            // Only input elements can take focus; any other object returns false without touching
            // focus state.
            var inputEl = depo as IInputElement;
            if (inputEl == null)
                return false;
            // Logical focus inside the element's focus scope is set first, then keyboard focus, so
            // the element becomes the scope's focused element even if Keyboard.Focus does not
            // succeed.
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(depo), inputEl);
            Keyboard.Focus(inputEl);
            return true;
        }

        //------------
        // Invocation
        //------------

        /// <summary>
        /// Invokes a the method with given name on the <c>DependencyObject</c>.
        /// </summary>
        /// <param name="depo">The affected <c>DependencyObject</c></param>
        /// <param name="name">Name of the method</param>
        /// <param name="args">Method arguments</param>
        /// <returns>Result of the method or <c>WpfError</c> value</returns>
        public Res<object, WpfError> InvokeMethod(DependencyObject depo, string name, AutomationArgumentInfo[] args)
        {
            try
            {
                // The five built-in names are compared case-sensitively. Each helper returns null
                // when it does not apply, for example because of the wrong object type or argument
                // count, and control then falls through to the reflection lookup below.
                if (name == "press")
                {
                    var press = TryPressUiaButton(depo);
                    if (press != null)
                        return press.Map<Unit, WpfError, object>(_ => null);
                }
                else if (name == "select")
                {
                    var select = TrySelectDepo(depo);
                    if (select != null)
                        return select;
                }
                else if (name == "move")
                {
                    var move = TrySetPosition(depo, args);
                    if (move != null)
                        return move.Map<Unit, WpfError, object>(_ => null);
                }
                else if (name == "resize")
                {
                    var resize = TrySetSize(depo, args);
                    if (resize != null)
                        return resize.Map<Unit, WpfError, object>(_ => null);
                }
                else if (name == "activate")
                {
                    var activate = TryActivate(depo);
                    if (activate != null)
                        return activate.Map<Unit, WpfError, object>(_ => null);
                }
                else if (name == GcSpreadGridSelectCellMethodName)
                {
                    // Grid actions always return here, with an UnknownMethod error when the object
                    // is not the grid or the arguments do not fit, so they never reach the
                    // reflection lookup.
                    return TrySelectGcSpreadGridCell(depo, args);
                }
                else if (name == GcSpreadGridSetCellTextMethodName)
                {
                    return TrySetGcSpreadGridCellText(depo, args);
                }
                else if (name == GcSpreadGridGetCellDisplayBoundsMethodName)
                {
                    return TryGetGcSpreadGridCellDisplayBounds(depo, args);
                }
                else if (name == GcSpreadGridIsCellInViewMethodName)
                {
                    return TryIsGcSpreadGridCellInView(depo, args);
                }

                // exact match
                var method = depo.GetType().GetMethods()
                    .Where(n => n.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                    .FirstOrDefault(m => m.GetParameters().Select(t => t.ParameterType.Name)
                        .SequenceEqual(args.Select(a => a.Type)));

                // try anyway
                method = method ?? depo.GetType().GetMethod(name,
                    BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public);

                // The exact match compares names ignoring case and requires the parameter type
                // short names to equal the argument Type strings in order: arguments typed Int32,
                // String match Foo(int, string) but not Foo(string, int). Failing that, GetMethod
                // looks by name alone, which throws AmbiguousMatchException when several public
                // overloads share the name; that and a missing method both end in UnknownMethod.
                if (method == null)
                    return WpfResult.ErrorFrom<object>(WpfErrorCase.UnknownMethod, name);
                try
                {
                    // Argument values are passed in order without conversion; for a static method
                    // the target object is ignored by Invoke.
                    return WpfResult.From(method.Invoke(depo, args.Select(a => a.Value).ToArray()));
                }
                catch (TargetInvocationException terr)
                {
                    // Exceptions thrown inside the invoked method arrive wrapped, so the inner
                    // exception is reported as the method's own error.
                    return WpfResult.ErrorFrom<object>(terr.InnerException);
                }
                catch (Exception err)
                {
                    // Other failures, such as argument count or type mismatches raised by Invoke
                    // itself, are reported unchanged.
                    return WpfResult.ErrorFrom<object>(err);
                }
            }
            catch (AmbiguousMatchException)
            {
                // Reached from the by-name fallback when the name is overloaded.
                return WpfResult.ErrorFrom<object>(WpfErrorCase.UnknownMethod, name);
            }
        }

        /// <summary>
        /// Tries patterns on the element's automation peer in order: SelectionItem selects,
        /// ExpandCollapse toggles the expansion, Invoke clicks. Returns null when the object is not
        /// a UIElement, has no peer, or supports none of these, so TrySelectDepo moves on to its
        /// next strategy.
        /// </summary>
        private static Res<Unit, WpfError> TryUiSelection(DependencyObject depo)
        {
            var uiEl = depo as UIElement;
            if (uiEl == null)
                return null;
            var peer = UIElementAutomationPeer.CreatePeerForElement(uiEl);
            if (peer == null)
                return null;
            var res = TrySelect(peer);
            if (res != null)
                return res;
            res = TryExpandCollapse(peer);
            if (res != null)
                return res;
            res = TryInvoke(peer);
            return res;
        }

        private static Res<Unit, WpfError> TrySelect(AutomationPeer peer)
        {
            var sel = peer.GetPattern(PatternInterface.SelectionItem) as ISelectionItemProvider;
            if (sel == null)
                return null;
            sel.Select();
            return WpfResult.Nil();
        }

        private static Res<Unit, WpfError> TryExpandCollapse(AutomationPeer peer)
        {
            var expcol = peer.GetPattern(PatternInterface.ExpandCollapse) as IExpandCollapseProvider;
            if (expcol == null)
                return null;
            // Collapsed expands, while Expanded or PartiallyExpanded collapses; a LeafNode state
            // returns null, so TryUiSelection goes on to the Invoke pattern.
            if (expcol.ExpandCollapseState == ExpandCollapseState.Collapsed)
            {
                expcol.Expand();
                return WpfResult.Nil();
            }
            if (expcol.ExpandCollapseState == ExpandCollapseState.Expanded
                || expcol.ExpandCollapseState == ExpandCollapseState.PartiallyExpanded)
            {
                expcol.Collapse();
                return WpfResult.Nil();
            }
            return null;
        }

        private static Res<Unit, WpfError> TryInvoke(AutomationPeer peer)
        {
            var invoke = peer.GetPattern(PatternInterface.Invoke) as IInvokeProvider;
            if (invoke == null)
                return null;
            invoke.Invoke();
            return WpfResult.Nil();
        }

        /// <summary>
        /// Moves a Window to args (left, top); any other object or argument count gives null. An
        /// argument that is not a boxed int keeps the current value, e.g. (100, "x") sets Left to
        /// 100 and leaves Top unchanged.
        /// </summary>
        private static Res<Unit, WpfError> TrySetPosition(DependencyObject depo, AutomationArgumentInfo[] args)
        {
            if (args.Length != 2)
                return null;
            var win = depo as Window;
            if (win == null)
                return null;
            win.Left = args[0].Value as int? ?? win.Left;
            win.Top = args[1].Value as int? ?? win.Top;
            return WpfResult.Nil();
        }

        /// <summary>
        /// Works like TrySetPosition but for Width and Height; a non-int argument, including a
        /// boxed double, leaves that dimension as it was.
        /// </summary>
        private static Res<Unit, WpfError> TrySetSize(DependencyObject depo, AutomationArgumentInfo[] args)
        {
            if (args.Length != 2)
                return null;
            var win = depo as Window;
            if (win == null)
                return null;
            win.Width = args[0].Value as int? ?? win.Width;
            win.Height = args[1].Value as int? ?? win.Height;
            return WpfResult.Nil();
        }

        /// <summary>
        /// Selection strategies run in order: automation patterns, then the selection helper's
        /// single-item selection, then setting an IsSelected property to true. The first non-null
        /// result wins; null when none applies, which makes InvokeMethod look for a reflected
        /// select method.
        /// </summary>
        private Res<object, WpfError> TrySelectDepo(DependencyObject depo)
        {
            var uiSel = TryUiSelection(depo);
            if (uiSel != null)
                return uiSel.Map<Unit, WpfError, object>(_ => null);
            var siSel = wpfSelection.TrySingleSelectItem(depo);
            if (siSel != null)
                return siSel;
            var selsel = TrySetSelected(depo);
            if (selsel != null)
                return selsel.Map<Unit, WpfError, object>(_ => null);
            return null;
        }

        /// <summary>
        /// Applies only to a Window backed by an HwndSource with a non-zero handle. It brings the
        /// native window to the foreground, brings it into view through the visual operator, then
        /// focuses it. A focus failure is reported as NotAnInputElement, and the earlier steps are
        /// not undone.
        /// </summary>
        private Res<Unit, WpfError> TryActivate(DependencyObject depo)
        {
            if (!(depo is Window))
                return null;
            var hwnd = (PresentationSource.FromDependencyObject(depo) as HwndSource)?.Handle;
            if (hwnd == null || hwnd == IntPtr.Zero)
                return null;
            NativeUtilityMethods.BringToForeground(hwnd.Value);
            DepoStrategySelection.GetVisualOperator(depo).BringIntoView(depo);
            if (!SetFocus(depo))
                return WpfResult.ErrorFrom<Unit>(WpfErrorCase.NotAnInputElement, string.Empty);
            return WpfResult.Nil();
        }

        /// <summary>
        /// Prefers the Invoke pattern and falls back to Toggle; non-UIElements, objects without a
        /// peer, and peers with neither pattern give null.
        /// </summary>
        private Res<Unit, WpfError> TryPressUiaButton(DependencyObject depo)
        {
            var uiEl = depo as UIElement;
            if (uiEl == null)
                return null;
            var peer = UIElementAutomationPeer.CreatePeerForElement(uiEl);
            if (peer == null)
                return null;
            var invoke = peer.GetPattern(PatternInterface.Invoke) as IInvokeProvider;
            if (invoke != null)
            {
                invoke.Invoke();
                return WpfResult.Nil();
            }
            var toggle = peer.GetPattern(PatternInterface.Toggle) as IToggleProvider;
            if (toggle == null)
                return null;
            var state = toggle.ToggleState;
            toggle.Toggle();
            // When Toggle leaves the state unchanged, IsChecked is flipped directly through the
            // property operator. A null or non-bool value counts as false and becomes true.
            // Success is returned whatever that fallback achieves.
            if (toggle.ToggleState == state)
            {
                var pOper = DepoStrategySelection.GetPropertyOperator(context, depo);
                var presAs = pOper.GetDependencyPropertyValue(depo, "IsChecked");
                if (presAs.IsOk)
                {
                    var isChecked = (presAs.Ok.Value as bool?).GetValueOrDefault();
                    pOper.SetDependencyPropertyValue(depo, "IsChecked", !isChecked);
                }
            }
            return WpfResult.Nil();
        }

        private Res<Unit, WpfError> TrySetSelected(DependencyObject depo)
        {
            // Checks that the static type description lists an IsSelected property before writing
            // it, so types without one give null instead of an error.
            WpfPropertyDescription? descr = Array.Find(context.DepoStaticTypeDescriber.GetPropertiesOf(depo.GetType()),
                d => d.Name == "IsSelected");
            if (descr == null)
                return null;
            return context.DepoHelper.SetDependencyPropertyValue(depo, "IsSelected", true);
        }

        /// <summary>
        /// Expects (row, column), each convertible to int. Range selection and the active-cell move
        /// are both attempted because they are separate statements rather than a short-circuiting
        /// ||. The boxed result is true if either succeeded. Missing grid types or members give
        /// false, while exceptions thrown by the grid become errors.
        /// </summary>
        private Res<object, WpfError> TrySelectGcSpreadGridCell(DependencyObject depo, AutomationArgumentInfo[] args)
        {
            if (!IsGcSpreadGrid(depo) || args.Length != 2 ||
                !TryGetInt32(args[0].Value, out int rowIndex) ||
                !TryGetInt32(args[1].Value, out int columnIndex))
            {
                return WpfResult.ErrorFrom<object>(WpfErrorCase.UnknownMethod, GcSpreadGridSelectCellMethodName);
            }

            try
            {
                var selected = TrySelectSingleCellRange(depo, rowIndex, columnIndex);
                var active = TrySetActiveCellPosition(depo, rowIndex, columnIndex);
                return WpfResult.From<object>(selected || active);
            }
            catch (Exception err)
            {
                return WpfResult.ErrorFrom<object>(err);
            }
        }

        /// <summary>
        /// Expects (row, column, value). Four writers are tried in order, stopping at the first
        /// that finds its member: a SetCellText method, the cell's Text property, a SetCellValue
        /// method, then the cell's Value property. If none exists the result is UnknownMethod.
        /// </summary>
        private Res<object, WpfError> TrySetGcSpreadGridCellText(DependencyObject depo, AutomationArgumentInfo[] args)
        {
            if (!IsGcSpreadGrid(depo) || args.Length != 3 ||
                !TryGetInt32(args[0].Value, out int rowIndex) ||
                !TryGetInt32(args[1].Value, out int columnIndex))
            {
                return WpfResult.ErrorFrom<object>(WpfErrorCase.UnknownMethod, GcSpreadGridSetCellTextMethodName);
            }

            try
            {
                // A null value is written as an empty string, and any other value as its ToString
                // text, e.g. 42 becomes "42".
                var value = args[2].Value?.ToString() ?? string.Empty;
                if (TryInvokeSetCellText(depo, rowIndex, columnIndex, value) ||
                    TrySetCellProperty(depo, rowIndex, columnIndex, "Text", value) ||
                    TryInvokeSetCellValue(depo, rowIndex, columnIndex, value) ||
                    TrySetCellProperty(depo, rowIndex, columnIndex, "Value", value))
                {
                    return WpfResult.From<object>(null);
                }

                return WpfResult.ErrorFrom<object>(WpfErrorCase.UnknownMethod, GcSpreadGridSetCellTextMethodName);
            }
            catch (Exception err)
            {
                return WpfResult.ErrorFrom<object>(err);
            }
        }

        private Res<object, WpfError> TryGetGcSpreadGridCellDisplayBounds(DependencyObject depo, AutomationArgumentInfo[] args)
        {
            if (!IsGcSpreadGrid(depo) || args.Length != 3 ||
                !TryGetInt32(args[0].Value, out int rowIndex) ||
                !TryGetInt32(args[1].Value, out int columnIndex))
            {
                return WpfResult.ErrorFrom<object>(WpfErrorCase.UnknownMethod, GcSpreadGridSetCellTextMethodName);
            }

            try
            {
                // Looks up the SpreadArea enum in the grid's own assembly and calls
                // GetCellDisplayBounds(row, column, Cells), returning its result. A missing type
                // or method surfaces as an exception caught below.
                var depoType = depo.GetType();
                var spreadAreaType = depoType.Assembly.GetType("GrapeCity.Windows.SpreadGrid.SpreadArea");
                var cells = Enum.Parse(spreadAreaType, "Cells");
                var method = depoType.GetMethod("GetCellDisplayBounds", new[] { typeof(int), typeof(int), spreadAreaType });
                return WpfResult.From(method.Invoke(depo, new object[] { rowIndex, columnIndex, cells }));
            }
            catch (Exception err)
            {
                return WpfResult.ErrorFrom<object>(err);
            }
        }

        private Res<object, WpfError> TryIsGcSpreadGridCellInView(DependencyObject depo, AutomationArgumentInfo[] args)
        {
            if (!IsGcSpreadGrid(depo) || args.Length != 2 ||
                !TryGetInt32(args[0].Value, out int rowIndex) ||
                !TryGetInt32(args[1].Value, out int columnIndex))
            {
                return WpfResult.ErrorFrom<object>(WpfErrorCase.UnknownMethod, GcSpreadGridSelectCellMethodName);
            }

            try
            {
                // Calls the grid's IsCellInView(int, int) and returns its result; a missing method
                // ends in an exception that becomes an error.
                var method = depo.GetType().GetMethod("IsCellInView", new[] { typeof(int), typeof(int) });
                return WpfResult.From(method.Invoke(depo, new object[] { rowIndex, columnIndex }));
            }
            catch (Exception err)
            {
                return WpfResult.ErrorFrom<object>(err);
            }
        }

        private bool IsGcSpreadGrid(DependencyObject depo)
        {
            return string.Equals(depo.GetType().FullName, GcSpreadGridTypeName, StringComparison.Ordinal);
        }

        /// <summary>
        /// Builds a CellRange from (row, column, 1, 1) and calls Select with the SelectionType
        /// member named New. Returns false when either type or the method is missing; an absent New
        /// member makes Enum.Parse throw, which the caller catches.
        /// </summary>
        private bool TrySelectSingleCellRange(DependencyObject depo, int rowIndex, int columnIndex)
        {
            var depoType = depo.GetType();
            var cellRangeType = depoType.Assembly.GetType("GrapeCity.Windows.SpreadGrid.CellRange");
            var selectionTypeType = depoType.Assembly.GetType("GrapeCity.Windows.SpreadGrid.SelectionType");
            if (cellRangeType == null || selectionTypeType == null)
                return false;

            var cellRange = Activator.CreateInstance(cellRangeType, new object[] { rowIndex, columnIndex, 1, 1 });
            var selectionType = Enum.Parse(selectionTypeType, "New");
            var selectMethod = depoType.GetMethod("Select", new[] { cellRangeType, selectionTypeType });
            if (selectMethod == null)
                return false;

            selectMethod.Invoke(depo, new[] { cellRange, selectionType });
            return true;
        }

        /// <summary>
        /// Assigns a new CellPosition(row, column) to a public writable ActiveCellPosition
        /// property; false when the type or property is missing or read-only.
        /// </summary>
        private bool TrySetActiveCellPosition(DependencyObject depo, int rowIndex, int columnIndex)
        {
            var depoType = depo.GetType();
            var cellPositionType = depoType.Assembly.GetType("GrapeCity.Windows.SpreadGrid.CellPosition");
            if (cellPositionType == null)
                return false;

            var property = depoType.GetProperty("ActiveCellPosition", BindingFlags.Instance | BindingFlags.Public);
            if (property == null || !property.CanWrite)
                return false;

            var cellPosition = Activator.CreateInstance(cellPositionType, new object[] { rowIndex, columnIndex });
            property.SetValue(depo, cellPosition, null);
            return true;
        }

        private bool TryInvokeSetCellText(DependencyObject depo, int rowIndex, int columnIndex, string value)
        {
            return TryInvokeCellSetter(depo, "SetCellText", rowIndex, columnIndex, value);
        }

        private bool TryInvokeSetCellValue(DependencyObject depo, int rowIndex, int columnIndex, object value)
        {
            return TryInvokeCellSetter(depo, "SetCellValue", rowIndex, columnIndex, value);
        }

        /// <summary>
        /// Takes the first public instance method with the exact name, three parameters and two
        /// leading int parameters. The third parameter's type is not checked, so a value Invoke
        /// cannot pass throws, and the caller reports that error instead of trying the next writer.
        /// </summary>
        private bool TryInvokeCellSetter(DependencyObject depo, string methodName, int rowIndex, int columnIndex, object value)
        {
            var method = depo.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(m =>
                {
                    if (!string.Equals(m.Name, methodName, StringComparison.Ordinal))
                        return false;
                    var parameters = m.GetParameters();
                    return parameters.Length == 3 && parameters[0].ParameterType == typeof(int) && parameters[1].ParameterType == typeof(int);
                });
            if (method == null)
                return false;

            method.Invoke(depo, new object[] { rowIndex, columnIndex, value });
            return true;
        }

        /// <summary>
        /// Reads the cell through the grid's (int, int) indexer and sets the named public property.
        /// Returns false when there is no indexer, the cell is null, or the property is missing or
        /// read-only. The value arrives as a string, so a property of another type makes SetValue
        /// throw.
        /// </summary>
        private bool TrySetCellProperty(DependencyObject depo, int rowIndex, int columnIndex, string propertyName, object value)
        {
            var cell = GetCellFromIndexer(depo, rowIndex, columnIndex);
            if (cell == null)
                return false;

            var property = cell.GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public);
            if (property == null || !property.CanWrite)
                return false;

            property.SetValue(cell, value, null);
            return true;
        }

        private object GetCellFromIndexer(DependencyObject depo, int rowIndex, int columnIndex)
        {
            // The indexer is requested by its parameter types, so other Item overloads cause no
            // ambiguity.
            var indexer = depo.GetType().GetProperty("Item", BindingFlags.Instance | BindingFlags.Public, null, null, new[] { typeof(int), typeof(int) }, null);
            return indexer?.GetValue(depo, new object[] { rowIndex, columnIndex });
        }

        /// <summary>
        /// Uses Convert.ToInt32, so a null value yields 0 and succeeds, and a numeric string such
        /// as "7" gives 7. Anything unconvertible, e.g. "abc", gives false with result 0.
        /// </summary>
        private bool TryGetInt32(object value, out int result)
        {
            try
            {
                result = Convert.ToInt32(value);
                return true;
            }
            catch
            {
                result = 0;
                return false;
            }
        }
    }
}
