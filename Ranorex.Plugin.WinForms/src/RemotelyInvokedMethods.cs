/*
 * Provides static entry points that read and drive WinForms controls: the control's type lineage,
 * scrolling a control into view, and helpers for the FpSpread and GcMultiRow grids, PosListBox,
 * LinkLabel, ComboBox/ListBox, ListView and TabPage. Every entry point takes a control and an
 * untyped inputData, and casts inputData to the shape it expects: an args class, an object[]
 * address, an int, an int[], an IndexStore or a KeyValuePair. The grid helpers reach third-party
 * members through reflection by member name, and they mostly turn lookup or invocation failures
 * into null, empty or false results. The ListView, PosListBox, LinkLabel and TabPage helpers cast
 * directly and let exceptions propagate. GcMultiRow runs its work on the control's thread through
 * its own ExecuteOnUiThread. Its public methods share ReadAddress and ResolveCell to turn a
 * (scope, indexA, indexB) address into a cell object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Ranorex.Libs.WinApi;
using RECT = Ranorex.Libs.WinApi.RECT;
using Ranorex.Plugin.WinForms.Mescius;
using Ranorex.Plugin.WinForms.Core.Automation.CustomControls.Mescius;

namespace Ranorex.Plugin.WinForms
{
	using Control = System.Windows.Forms.Control;

	static internal class RemotelyInvokedMethods
	{
		/// <summary>
		/// Writes one line per type, from the control's runtime type up its base types, and stops
		/// before System.Object. For a plain Button this gives the assembly-qualified names of
		/// Button, ButtonBase, Control, Component and MarshalByRefObject, in that order. inputData
		/// is ignored, and a null control gives null rather than an empty string.
		/// </summary>
		public static object GetControlTypeLineage(Control control, object inputData)
		{
			if (control == null)
			{
				return null;
			}
			
			var sb = new StringBuilder();
			
			for (var type = control.GetType(); (type != null) && (type != typeof(object)); type = type.BaseType)
			{
				// The separator goes before every entry except the first, so the result has no
				// leading or trailing newline.
				if (sb.Length > 0)
				{
					sb.Append('\n');
				}
				
				sb.Append(type.AssemblyQualifiedName);
			}

			return sb.ToString();
		}

	    /// <summary>
	    /// Makes the specified control visible by scrolling its parent containers suitably.
	    /// </summary>
	    /// <param name="control">The control to be made visible.</param>
	    /// <param name="inputData">Not used.</param>
	    /// <returns>Null.</returns>
	    public static object EnsureVisible(Control control, object inputData) {
	        // walk the parent hierarchy of the control
	        // and scroll parents so the control is visible
	        var parent = control;
	        
            // Because of the assignment in the condition, the loop moves to the next ancestor
            // before the body runs. Only containers are selected or scrolled, never the control
            // itself, and a control without a Parent skips the loop entirely.
            while ((parent = parent.Parent) != null)
            {
                var tabPage = parent as System.Windows.Forms.TabPage;

		        if (tabPage != null)
                {
                    // A TabPage is selected only when its direct parent is a TabControl, and this
                    // happens before the scroll check for the same ancestor.
                    var tabControl = parent.Parent as TabControl;

                    if (tabControl != null)
                    {
                        // first select current tab
                        tabControl.SelectTab(tabPage);
                    }
                }

                // TabPage derives from ScrollableControl, so one ancestor can be both tab-selected
                // and scrolled in the same pass.
                var container = parent as ScrollableControl;

                // The control's Bounds are in its direct parent's client space, so they go through
                // screen coordinates into this ancestor's client space, which also works for
                // ancestors several levels up. AutoScrollPosition reads back as negative offsets,
                // so subtracting it turns the relative distance into an absolute position for the
                // setter. For example, a current value of (0, -100) and a needed (0, 50) sets (0,
                // 150).
                if (container != null)
                {
                    // current container is scrollable
                    // calculate the necessary scroll distance

                    // get control location screen coordinates
					var controlScreenRect = control.Parent.RectangleToScreen(control.Bounds);
					// get the same location in container client coordinates
					var containerRelLocation = container.RectangleToClient(controlScreenRect);

					// now calculate the scroll distance
					var scrollPixels = GeometryUtil.CalculateEnsureVisibleScrollPixels(container.ClientRectangle, containerRelLocation, false);

					// check if scrolling is required

					if (!scrollPixels.IsEmpty)
					{
						// adjust by the current scroll position
						scrollPixels -= (Size) container.AutoScrollPosition;
						// now scroll it

						container.AutoScrollPosition = scrollPixels;
					}
                }
            }

	        // The method returns null whether or not anything was scrolled.
	        return null;
	    }

		/// <summary>
		/// Works through the control's ActiveSheet by reflection. Cell rectangles come from the
		/// first of the sheet's ContainingViews, and cell objects come from Get(int, int) on the
		/// Cells collections of the sheet and of its header and footer members.
		/// </summary>
		public static class FpSpread
		{
		    /// <summary>
		    /// Used only for the sheet's SetActiveCell lookup; it admits static members but not
		    /// non-public ones.
		    /// </summary>
		    private const BindingFlags BindingFlagsStaticPublicInstance =
		        BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;

		    /// <summary>
		    /// The flags used for most reflective calls here: instance members of any visibility.
		    /// </summary>
		    private const BindingFlags BindingFlagsInstancePublicNonPublic =
		        BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

            /// <summary>
            /// inputData must be a GetCellRectangleMethodArgs, otherwise the method returns
            /// Rectangle.Empty. Each scope calls a differently named view method with its own
            /// arguments: data cells pass both panes, column header and footer cells pass only the
            /// column pane, and row headers pass only the row pane. The row and column indices
            /// always come last. The view method's result is returned as is.
            /// </summary>
            public static object GetCellRectangle(Control remoteControl, object inputData){
                var args = inputData as GetCellRectangleMethodArgs;

                if (args == null) {
                    return Rectangle.Empty;
                }

                try {
                    var activeSheet = CommonHelpers.TryGetProperty(remoteControl, "ActiveSheet", BindingFlagsInstancePublicNonPublic);
                    // Only the first containing view is consulted. A null or empty ContainingViews
                    // throws here, and the catch below turns that into Rectangle.Empty.
                    var containingView = ((Array)CommonHelpers.TryGetProperty(activeSheet, "ContainingViews", BindingFlagsInstancePublicNonPublic)).GetValue(0);
                    switch (args.Scope) {
                        case ScopeType.Data:
                            return CommonHelpers.InvokeMethod(containingView, "GetCellRectangle", new object[] { args.ActiveRowPane, args.ActiveColumnPane, args.RowIndex, args.ColumnIndex }, BindingFlagsInstancePublicNonPublic);
                        case ScopeType.ColumnFooter:
                            return CommonHelpers.InvokeMethod(containingView, "GetColumnFooterCellRectangle", new object[] { args.ActiveColumnPane, args.RowIndex, args.ColumnIndex }, BindingFlagsInstancePublicNonPublic);
                        case ScopeType.ColumnHeader:
                            return CommonHelpers.InvokeMethod(containingView, "GetColumnHeaderCellRectangle", new object[] { args.ActiveColumnPane, args.RowIndex, args.ColumnIndex }, BindingFlagsInstancePublicNonPublic);
                        case ScopeType.RowHeader:
                            return CommonHelpers.InvokeMethod(containingView, "GetRowHeaderCellRectangle", new object[] { args.ActiveRowPane, args.RowIndex, args.ColumnIndex }, BindingFlagsInstancePublicNonPublic);
                         default:
                            return Rectangle.Empty;
                    }
                }
                catch {
                    return Rectangle.Empty;
                }
            }

			/// <summary>
			/// Prefers the cell's Text and falls back to Value, so formatted text wins whenever
			/// Text is non-null. Missing args, an unresolved cell or any exception inside the
			/// lambda give an empty string.
			/// </summary>
			public static object GetCellValue(Control remoteControl, object inputData)
			{
				return CommonHelpers.ExecuteOnUiThread(remoteControl, () =>
				{
				    try {
				        var args = inputData as MethodArgs;

				        if (args == null)
				        {
				            return string.Empty;
				        }

				        var cell = ResolveCell(remoteControl, args.Scope, args.RowIndex, args.ColumnIndex);

				        if (cell == null)
				        {
				            return string.Empty;
				        }

				        var text = CommonHelpers.TryGetProperty(cell, "Text", BindingFlagsInstancePublicNonPublic);

				        if (text != null) {
				            return text.ToString();
				        }

				        var value = CommonHelpers.TryGetProperty(cell, "Value", BindingFlagsInstancePublicNonPublic);

				        return value != null ? value.ToString() : string.Empty;
				    }
				    catch {
				        return string.Empty;
				    }
				});
			}

            /// <summary>
            /// The type name in inputData is looked up only in the assembly that defines the
            /// control's runtime type. An unknown name makes GetType return null, and the exception
            /// on FullName is caught and gives an empty string. A non-string inputData ends the
            /// same way.
            /// </summary>
            public static object GetControlType(Control remoteControl, object inputData){
                try {
                    var typeName = (string) inputData;
                    return remoteControl.GetType().Assembly.GetType(typeName, throwOnError: false).FullName;
                }
                catch {
                    return string.Empty;
                }
            }

            /// <summary>
            /// Uses the same lookup as GetControlType but returns the short Name instead of
            /// FullName.
            /// </summary>
            public static object GetControlTypeName(Control remoteControl, object inputData) {
                try {
                    var typeName = (string) inputData;
                    return remoteControl.GetType().Assembly.GetType(typeName, throwOnError: false).Name;
                }
                catch {
                    return string.Empty;
                }
            }

            /// <summary>
            /// Returns a dictionary with four fixed string keys: the cell's runtime type Name and
            /// FullName, plus the type names of its Column's Editor and CellType. Missing args or
            /// an unresolved cell give an empty dictionary.
            /// </summary>
            public static object GetCellTypeInfo(Control control, object inputData) {
				return CommonHelpers.ExecuteOnUiThread(control, () => {
				    var args = inputData as MethodArgs;

				    if (args == null) {
				        return new Dictionary<object, object>();
				    }

				    var cell = ResolveCell(control, args.Scope, args.RowIndex, args.ColumnIndex);

				    if (cell == null) {
				        return new Dictionary<object, object>();
				    }

				    var type = cell.GetType();
				    // Editor and CellType are read from the cell's Column, not from the cell
				    // itself.
				    var column = CommonHelpers.TryGetProperty(cell, "Column", BindingFlagsInstancePublicNonPublic);
				    var editorType =
				        CommonHelpers.GetTypeFullName(CommonHelpers.TryGetProperty(column, "Editor", BindingFlagsInstancePublicNonPublic));
				    var valueType =
				        CommonHelpers.GetTypeFullName(CommonHelpers.TryGetProperty(column, "CellType", BindingFlagsInstancePublicNonPublic));

				    return new Dictionary<object, object>
				    {
				        {"TypeName", type.Name},
				        {"TypeFullName", type.FullName},
				        {"EditTypeFullName", editorType},
				        {"ValueTypeFullName", valueType},
				    };
				});
			}

			/// <summary>
			/// Only data-scope addresses are accepted. The sheet's SetActiveCell is bound by an
			/// explicit (int, int) signature, so overloads with other parameter types are not
			/// chosen. The method returns true once that invocation returns without throwing, and
			/// false otherwise.
			/// </summary>
			public static object SetActiveCell(Control remoteControl, object inputData)
			{
				return CommonHelpers.ExecuteOnUiThread(remoteControl, () =>
				{
				    try {
				        var args = inputData as MethodArgs;

				        if (args == null || (args.Scope != ScopeType.Data))
				        {
				            return false;
				        }

				        var activeSheet = CommonHelpers.TryGetProperty(remoteControl, "ActiveSheet", BindingFlagsInstancePublicNonPublic);

				        CommonHelpers.InvokeMethod(activeSheet, "SetActiveCell", new object[] { args.RowIndex, args.ColumnIndex },
				                                               new[] { typeof(int), typeof(int) }, BindingFlagsStaticPublicInstance);

				        return true;
				    }
				    catch {
				        return false;
				    }
				});
			}

			/// <summary>
			/// Handles data scope only. A Name equal to "text" in any case goes to the sheet's
			/// SetText with the value as a string, and a null value stays null. Any other Name goes
			/// to SetValue with the raw value. The invoked method's return value is passed back
			/// unchanged.
			/// </summary>
			public static object SetCellValue(Control control, object inputData)
			{
				return CommonHelpers.ExecuteOnUiThread(control, () =>
				{
				    var args = inputData as SetCellValueMethodArgs;

				    if (args == null || (args.Scope != ScopeType.Data))
				    {
				        return null;
				    }

				    var activeSheet = CommonHelpers.TryGetProperty(control, "ActiveSheet", BindingFlagsInstancePublicNonPublic);

				    if (args.Name.Equals("text", StringComparison.InvariantCultureIgnoreCase))
				    {
				        return CommonHelpers.InvokeMethod(activeSheet, "SetText", new object[] { args.RowIndex, args.ColumnIndex, args.Name, (args.Value == null) ? null : args.Value.ToString() }, BindingFlagsInstancePublicNonPublic);
				    }

				    return CommonHelpers.InvokeMethod(activeSheet, "SetValue", new object[] { args.RowIndex, args.ColumnIndex, args.Name, args.Value }, BindingFlagsInstancePublicNonPublic);
				});
			}

			/// <summary>
			/// Data scope reads the sheet's own Cells. ColumnHeader, ColumnFooter and RowHeader
			/// read the Cells of the matching sheet member, and every scope indexes with Get(int,
			/// int). Any other scope value, or any exception along the chain, gives null.
			/// </summary>
			private static object ResolveCell(Control control, ScopeType scope, int rowIndex, int cellIndex)
			{
				try
				{
					var plainSheet = CommonHelpers.TryGetProperty(control, "ActiveSheet", BindingFlagsInstancePublicNonPublic);

					if (scope == ScopeType.Data)
					{
						return CommonHelpers.InvokeMethod(CommonHelpers.TryGetProperty(plainSheet, "Cells", BindingFlagsInstancePublicNonPublic), "Get", new object[] { rowIndex, cellIndex }, new[] { typeof(int), typeof(int) }, BindingFlagsInstancePublicNonPublic);
					}

					if (scope == ScopeType.ColumnHeader)
					{
						return CommonHelpers.InvokeMethod(CommonHelpers.TryGetProperty(CommonHelpers.TryGetProperty(plainSheet, "ColumnHeader", BindingFlagsInstancePublicNonPublic), "Cells", BindingFlagsInstancePublicNonPublic), "Get", new object[] { rowIndex, cellIndex }, new[] { typeof(int), typeof(int) }, BindingFlagsInstancePublicNonPublic);
					}

					if (scope == ScopeType.ColumnFooter)
					{
						return CommonHelpers.InvokeMethod(CommonHelpers.TryGetProperty(CommonHelpers.TryGetProperty(plainSheet, "ColumnFooter", BindingFlagsInstancePublicNonPublic), "Cells", BindingFlagsInstancePublicNonPublic), "Get", new object[] { rowIndex, cellIndex }, new[] { typeof(int), typeof(int) }, BindingFlagsInstancePublicNonPublic);
					}

					if (scope == ScopeType.RowHeader)
					{
						return CommonHelpers.InvokeMethod(CommonHelpers.TryGetProperty(CommonHelpers.TryGetProperty(plainSheet, "RowHeader", BindingFlagsInstancePublicNonPublic), "Cells", BindingFlagsInstancePublicNonPublic), "Get", new object[] { rowIndex, cellIndex }, new[] { typeof(int), typeof(int) }, BindingFlagsInstancePublicNonPublic);
					}
				}
				catch
				{
				}

				return null;
			}
		}

        #region - GcMultiRow - 

        /// <summary>
        /// Drives the GcMultiRow grid entirely through reflection. Public methods run on the
        /// control's thread, decode an object[] { scope, indexA, indexB, ... } address with
        /// ReadAddress, and reach a cell through Rows, ColumnHeaders or ColumnFooters. Rectangles
        /// come first from the control's GetCellDisplayRectangle overloads. The fallback uses cell
        /// rectangle properties and shifts them when they look row-relative.
        /// </summary>
        public static class GcMultiRow {
            const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

            /// <summary>
            /// Invokes the method on the UI thread
            /// </summary>
            /// <param name="remoteControl">Remote control.</param>
            /// <param name="func">Called method with return value.</param>
            /// <returns>The value returned by func, or null.</returns>
            private static object ExecuteOnUiThread(Control remoteControl, ObjectInvoker func) {
                try {
                    // A null or disposed control gives null without calling func.
                    if (remoteControl == null || remoteControl.IsDisposed) {
                        return null;
                    }

                    // On the owning thread func runs inline. Public methods that call each other,
                    // such as GetCellScreenRectangle calling GetCellRectangle, therefore do not
                    // marshal a second time.
                    if (!remoteControl.InvokeRequired) {
                        return func();
                    }

                    object result = null;

                    // Invoke blocks until func has run on the UI thread, and the closure carries
                    // the result back. An exception from func or from Invoke is caught below and
                    // becomes null.
                    remoteControl.Invoke(
                        new MethodInvoker(
                            () => { result = func(); }));

                    return result;
                }
                catch {
                    return null;
                }
            }

            /// <summary>
            /// Defaults are ("data", 0, 0). A non-array or an array with fewer than three elements
            /// keeps all three defaults, and a null first element keeps only the default scope.
            /// Indices go through ToInt, so { "colheader", 1, "3" } gives scope "colheader", indexA
            /// 1 and indexB 3.
            /// </summary>
            private static void ReadAddress(object inputData, out string scope, out int indexA, out int indexB) {
                scope = "data";
                indexA = 0;
                indexB = 0;

                object[] args = inputData as object[];

                if (args == null || args.Length < 3) {
                    return;
                }

                if (args[0] != null) {
                    scope = args[0].ToString();
                }

                indexA = ToInt(args[1]);
                indexB = ToInt(args[2]);
            }

            /// <summary>
            /// Scopes are compared case-insensitively. data gives Rows[a].Cells[b],
            /// colheader/colhdr give ColumnHeaders[a].Cells[b], and colfooter/colftr give
            /// ColumnFooters[a].Cells[b]. rowheader gives Rows[a].HeaderCell and cornerheader gives
            /// ColumnHeaders[a].CornerCell, and these two ignore b. A missing link anywhere yields
            /// null, and so does an unknown scope such as "row".
            /// </summary>
            private static object ResolveCell(Control control, string scope, int a, int b) {
                try {
                    //data, or in rowheader, or column header, or column footer ... generic

                    //cell scope is a enum 'Row, RowHeader, ColumnHeader, ColumnFooter' 
                    //cell scope does not have the cell scope 'cell'. data scope equals row scope.
                    //In this cell type, Value is string of the cell itself.(not string of the row)
                    //That is why the scope is not 'cell', but 'data'

                    if (string.Equals(scope, "data", StringComparison.OrdinalIgnoreCase)) {
                        return TryGetIndexed(TryGetProperty(TryGetIndexed(TryGetProperty(control, "Rows"), a), "Cells"), b);
                    }

                    if (string.Equals(scope, "colheader", StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(scope, "colhdr", StringComparison.OrdinalIgnoreCase)) {
                        return TryGetIndexed(TryGetProperty(TryGetIndexed(TryGetProperty(control, "ColumnHeaders"), a),
                                                            "Cells"),
                                             b);
                    }

                    if (string.Equals(scope, "colfooter", StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(scope, "colftr", StringComparison.OrdinalIgnoreCase)) {
                        return TryGetIndexed(TryGetProperty(TryGetIndexed(TryGetProperty(control, "ColumnFooters"), a),
                                                            "Cells"),
                                             b);
                    }

                    if (string.Equals(scope, "rowheader", StringComparison.OrdinalIgnoreCase)) {
                        return TryGetProperty(TryGetIndexed(TryGetProperty(control, "Rows"), a), "HeaderCell");
                    }

                    if (string.Equals(scope, "cornerheader", StringComparison.OrdinalIgnoreCase)) {
                        return TryGetProperty(TryGetIndexed(TryGetProperty(control, "ColumnHeaders"), a), "CornerCell");
                    }
                }
                catch {
                }

                return null;
            }

            /// <summary>
            /// The parameterless work unit that ExecuteOnUiThread runs and whose result it returns.
            /// </summary>
            private delegate object ObjectInvoker();

            //Generic reflection helpers

            private static object TryGetProperty(object target, string name) {
                // Reads an instance property of any visibility on the runtime type. A null target,
                // a missing or ambiguous property, or a throwing getter all give null, so a null
                // result cannot be told apart from a property whose value is null.
                if (target == null) {
                    return null;
                }

                try {
                    PropertyInfo property = target.GetType().GetProperty(name,
                                                                         BindingFlags.Instance | BindingFlags.Public |
                                                                         BindingFlags.NonPublic);
                    return property == null ? null : property.GetValue(target, null);
                }
                catch {
                    return null;
                }
            }

            /// <summary>
            /// Binds the indexer, a property named Item taking one int, and reads it. An
            /// out-of-range index throws inside the getter and comes back as null, so callers treat
            /// an index past the end like a missing cell.
            /// </summary>
            private static object TryGetIndexed(object collection, int index) {
                if (collection == null) {
                    return null;
                }

                try {
                    PropertyInfo indexer = collection.GetType().GetProperty("Item",
                                                                            BindingFlags.Instance | BindingFlags.Public |
                                                                            BindingFlags.NonPublic, null, null,
                                                                            new[] { typeof(int) }, null);
                    return indexer == null ? null : indexer.GetValue(collection, new object[] { index });
                }
                catch {
                    return null;
                }
            }

            /// <summary>
            /// A non-array or too-short input gives 0. For example, GetColumnHeaderCellCount with
            /// no input counts section 0.
            /// </summary>
            private static int ToIntFromArray(object inputData, int arrayIndex) {
                object[] parameters = inputData as object[];

                if (parameters == null || parameters.Length <= arrayIndex) {
                    return 0;
                }

                return ToInt(parameters[arrayIndex]);
            }

            /// <summary>
            /// Returns null when the input is not an object[] or is too short. SetCellValue reads
            /// its new value from index 4 this way.
            /// </summary>
            private static object ToObjectFromArray(object inpData, int arrayIndex) {
                object[] parameters = inpData as object[];

                if (parameters == null || parameters.Length <= arrayIndex) {
                    return null;
                }

                return parameters[arrayIndex];
            }

            /// <summary>
            /// Boxed int, short and long are converted directly, and anything else goes through
            /// ToString and int.TryParse. A boxed byte 5 parses from "5", while a double 3.5 fails
            /// to parse and, like null, gives 0. Because 0 is also a valid index, callers cannot
            /// tell a failed conversion from a real zero.
            /// </summary>
            private static int ToInt(object value) {
                try {
                    if (value != null) {
                        if (value is int) {
                            return (int) value;
                        }

                        if (value is short) {
                            return (short) value;
                        }

                        if (value is long) {
                            return (int) (long) value;
                        }

                        int parsed;

                        if (int.TryParse(value.ToString(), out parsed)) {
                            return parsed;
                        }
                    }
                }
                catch {
                }

                return 0;
            }

            /// <summary>
            /// A Type gives its FullName, any other non-null object gives its ToString text, and
            /// null gives an empty string.
            /// </summary>
            private static string GetTypeFullName(object maybeType) {
                try {
                    Type t = maybeType as Type;

                    return t == null ? (maybeType == null ? string.Empty : maybeType.ToString()) : t.FullName;
                }
                catch {
                    return string.Empty;
                }
            }

            /// <summary>
            /// Returns -1 only when the property is missing or null, so callers can detect absence.
            /// A property that is present but not parseable goes through ToInt and becomes 0, not
            /// -1.
            /// </summary>
            private static int GetIntProperty(object target, string name) {
                try {
                    object value = TryGetProperty(target, name);

                    if (value == null) {
                        return -1;
                    }

                    return ToInt(value);
                }
                catch {
                    return -1;
                }
            }

            /// <summary>
            /// Reads only the Rectangle property of a cell or row and unboxes it. Anything that is
            /// not a Rectangle gives Rectangle.Empty, and HitTestCell depends on this for every
            /// bounds check.
            /// </summary>
            private static Rectangle GetRectangleSafe(object cellOrElement) {
                try {
                    object rect = TryGetProperty(cellOrElement, "Rectangle");

                    if (rect is Rectangle) {
                        return (Rectangle) rect;
                    }
                }
                catch {
                }

                return Rectangle.Empty;
            }

            //helper function to construct a rectangle with device pixel using GrapeCity
            //the available GrapeCity methods are all protected
            private static bool TryGetCellDisplayRectangle(Control remoteControl, int rowIndex, int cellIndex,
                                                           bool includeScroll, out Rectangle rectClient) {
                // Calls the control's GetCellDisplayRectangle(int rowIndex, int cellIndex, bool)
                // overload, found by exact signature at any visibility. It succeeds only when the
                // call returns a Rectangle with positive width and height. A missing overload,
                // another return type, a degenerate rectangle or an exception gives false.
                rectClient = Rectangle.Empty;

                try {
                    MethodInfo mi = remoteControl.GetType().GetMethod(
                        "GetCellDisplayRectangle",
                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                        null,
                        new[] { typeof(int), typeof(int), typeof(bool) },
                        null);

                    if (mi == null) {
                        return false;
                    }

                    object invokeOut = mi.Invoke(remoteControl, new object[] { rowIndex, cellIndex, includeScroll });

                    if (invokeOut is Rectangle) {
                        rectClient = (Rectangle) invokeOut;
                    }
                    else {
                        return false;
                    }

                    return (!rectClient.IsEmpty) && (rectClient.Width > 0) && (rectClient.Height > 0);
                }
                catch {
                    return false;
                }
            }

            // accepts scope ("data" | "colheader" | "colfooter" and their aliases) and two indices
            private static bool TryGetCellDisplayRectangleByCellScope(
                Control remoteControl, string scope, int indexA, int indexB, bool includeScroll,
                out Rectangle rectClient) {

                // Maps the scope to a CellScope member name. data and row become Row; colhdr,
                // columnheader, header and colheader become ColumnHeader; colftr, columnfooter,
                // footer and colfooter become ColumnFooter. Any other scope, including rowheader
                // and cornerheader, returns false at once, which sends GetCellRectangle to its
                // ResolveCell fallback.
                rectClient = Rectangle.Empty;

                string scopeName;
                if (string.Equals(scope, "data", StringComparison.OrdinalIgnoreCase) || string.Equals(scope, "row", StringComparison.OrdinalIgnoreCase))
                    scopeName = "Row";
                else if (string.Equals(scope, "colhdr", StringComparison.OrdinalIgnoreCase) || string.Equals(scope, "columnheader", StringComparison.OrdinalIgnoreCase) || string.Equals(scope, "header", StringComparison.OrdinalIgnoreCase) || string.Equals(scope, "colheader", StringComparison.OrdinalIgnoreCase))
                    scopeName = "ColumnHeader";
                else if (string.Equals(scope, "colftr", StringComparison.OrdinalIgnoreCase) || string.Equals(scope, "columnfooter", StringComparison.OrdinalIgnoreCase) || string.Equals(scope, "footer", StringComparison.OrdinalIgnoreCase) || string.Equals(scope, "colfooter", StringComparison.OrdinalIgnoreCase))
                    scopeName = "ColumnFooter";
                else
                    return false; // GrapeCity 方法は data/colheader/colfooter のみ受け付ける

                try {
                    // The CellScope enum is looked up by its full name in the control's own
                    // assembly, so no compile-time reference to it is needed. Enum.Parse then
                    // turns the chosen member name into the value to pass.
                    Type cellScopeType = remoteControl.GetType().Assembly.GetType("GrapeCity.Win.MultiRow.CellScope");

                    if (cellScopeType == null || !cellScopeType.IsEnum) {
                        return false;
                    }

                    object scopeValue = Enum.Parse(cellScopeType, scopeName);

                    // Only an overload whose six parameter types match exactly is accepted:
                    // (CellScope, int, int, int, int, bool).
                    MethodInfo mi = remoteControl.GetType().GetMethod(
                        "GetCellDisplayRectangle",
                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                        null,
                        new[] { cellScopeType, typeof(int), typeof(int), typeof(int), typeof(int), typeof(bool) },
                        null);

                    if (mi == null) {
                        return false;
                    }

                    //Row scope (aka data scope) => first index is a rowindex
                    //others => first index is a cellIndex
                    int activeFlag = 0;          // 通常はHeader(0)でOK（列ヘッダ/列フッタ/セルごと高さ対応の再取得）
                    int rowIndex, cellIndex;

                    // For Row scope, indexA is the row and the cell index is 0. For header and
                    // footer scopes, indexA becomes the cell index and the row stays 0. indexB
                    // always goes in the fifth argument, so ("colheader", 2, 1) invokes the method
                    // with (ColumnHeader, 0, 0, 2, 1, includeScroll).
                    if (scopeName == "Row") {
                        rowIndex = indexA;
                        cellIndex = 0;
                    }
                    else {
                        rowIndex = 0;
                        cellIndex = indexA;
                    }

                    object value = mi.Invoke(remoteControl,
                                             new object[] { scopeValue, rowIndex, activeFlag, cellIndex, indexB, includeScroll });

                    if (value is Rectangle) {
                        rectClient = (Rectangle)value;
                    }
                    else {
                        return false;
                    }

                    return (!rectClient.IsEmpty) && (rectClient.Width > 0) && (rectClient.Height > 0);
                }
                catch {
                    return false;
                }
            }

            /// <summary>
            /// If RectangleToScreen throws, the top-left and bottom-right corners are mapped
            /// separately and the rectangle is rebuilt from them. An exception in that fallback
            /// reaches the caller, where ExecuteOnUiThread turns it into null.
            /// </summary>
            private static Rectangle ClientRectToScreenRect(Control ctl, Rectangle clientRect) {
                try {
                    return ctl.RectangleToScreen(clientRect); // Rectangleをそのまま変換できる
                }
                catch {
                    // フォールバック：頂点2点を画面に写像してから矩形化
                    var p1 = ctl.PointToScreen(new Point(clientRect.Left, clientRect.Top));
                    var p2 = ctl.PointToScreen(new Point(clientRect.Right, clientRect.Bottom));
                    return Rectangle.FromLTRB(p1.X, p1.Y, p2.X, p2.Y);
                }
            }

            /// <summary>
            /// The intersection must be at least 2 px wide and high. In a 300x200 client, a cell at
            /// (-10, 5, 12, 20) clips to (0, 5, 2, 20) and is kept, whereas (-10, 5, 11, 20) clips
            /// to width 1 and gives Empty.
            /// </summary>
            private static Rectangle ClipToControlClient(Control ctl, Rectangle rectClient) {
                var inter = Rectangle.Intersect(rectClient, ctl.ClientRectangle);
                
                // RubGridView拡張などでセルが覆われるので、少なくとも1px分はクライアント領域内にある必要がある
                if (inter.Width <= 1 || inter.Height <= 1) {
                    return Rectangle.Empty;
                }
                
                return inter;
            }

            /// <summary>
            /// Looks for ColumnHeaders, then ColumnHeaderSections, on the control, and then the
            /// same two names on its Template. It returns the first non-null value, or null.
            /// </summary>
            private static object ResolveColumnHeaderSections(Control control) {
                try {
                    object devChild = TryGetProperty(control, "ColumnHeaders") ?? TryGetProperty(control, "ColumnHeaderSections");
                    
                    if (devChild == null) {
                        var template = TryGetProperty(control, "Template");
                        devChild = TryGetProperty(template, "ColumnHeaders") ?? TryGetProperty(template, "ColumnHeaderSections");
                    }
                    
                    return devChild;
                }
                catch {
                    return null;
                }
            }

            /// <summary>
            /// The footer counterpart, with the same order over ColumnFooters and
            /// ColumnFooterSections.
            /// </summary>
            private static object ResolveColumnFooterSections(Control control) {
                try {
                    object devChild = TryGetProperty(control, "ColumnFooters") ?? TryGetProperty(control, "ColumnFooterSections");
                    
                    if (devChild == null) {
                        var template = TryGetProperty(control, "Template");
                        devChild = TryGetProperty(template, "ColumnFooters") ?? TryGetProperty(template, "ColumnFooterSections");
                    }
                    
                    return devChild;
                }
                catch {
                    return null;
                }
            }

            //DLL methods

            public static object GetRowCount(Control remoteControl, object inputData) {
                // Tries a RowCount property first, then Rows.Count, then DataSource, either as an
                // ICollection or through its own Count property, and returns 0 when none of them
                // exists. inputData is ignored.
                return ExecuteOnUiThread(remoteControl,
                                         () => {
                    object rowCount = TryGetProperty(remoteControl, "RowCount");
                    if (rowCount != null) {
                        return ToInt(rowCount);
                    }

                    object rows = TryGetProperty(remoteControl, "Rows");
                    object count = null;

                    if (rows != null) {
                        count = TryGetProperty(rows, "Count");
                    }

                    int rowsCountValue = -1;

                    if (count != null) {
                        rowsCountValue = ToInt(count);
                    }

                    // rowsCountValue stays -1 only when Rows or its Count could not be read. Any
                    // count that was read is returned here, even 0, and DataSource is then never
                    // consulted.
                    if (rowsCountValue >= 0) {
                        return rowsCountValue;
                    }


                    object dataSource = TryGetProperty(remoteControl, "DataSource");

                    if (dataSource != null) {
                        ICollection ic = dataSource as ICollection;
                        if (ic != null) {
                            return ic.Count;
                        }

                        object dsCount = TryGetProperty(dataSource, "Count");
                        if (dsCount != null) {
                            return ToInt(dsCount);
                        }
                    }

                    return 0;
                });
            }

            /// <summary>
            /// Counts the cells of the template row, taken from Template.Row or else
            /// Template.RowTemplate. A missing link anywhere gives 0.
            /// </summary>
            public static object GetColumnCount(Control remoteControl, object inputData) {
                return ExecuteOnUiThread(remoteControl,
                                         () => {
                    object template = TryGetProperty(remoteControl, "Template");
                    object row = TryGetProperty(template, "Row");

                    if (row == null) {
                        row = TryGetProperty(template, "RowTemplate");
                    }

                    object cells = TryGetProperty(row, "Cells");
                    object count = null;

                    if (cells != null) {
                        count = TryGetProperty(cells, "Count");
                    }

                    return count == null ? 0 : ToInt(count);
                });
            }

            /// <summary>
            /// Reads Count of ColumnHeaders on the control only, not on its Template; the result is
            /// 0 when it is absent.
            /// </summary>
            public static object GetColumnHeaderSectionCount(Control remoteControl, object inputData) {
                return ExecuteOnUiThread(remoteControl,
                                         () => {
                    object collection = TryGetProperty(remoteControl, "ColumnHeaders");
                    object count = null;

                    if (collection != null) {
                        count = TryGetProperty(collection, "Count");
                    }

                    return count == null ? 0 : ToInt(count);
                });
            }

            /// <summary>
            /// Reads Count of ColumnFooters on the control only; the result is 0 when it is absent.
            /// </summary>
            public static object GetColumnFooterSectionCount(Control remoteControl, object inputData) {
                return ExecuteOnUiThread(remoteControl,
                                         () => {
                    object collection = TryGetProperty(remoteControl, "ColumnFooters");
                    object count = null;

                    if (collection != null) {
                        count = TryGetProperty(collection, "Count");
                    }

                    return count == null ? 0 : ToInt(count);
                });
            }

            /// <summary>
            /// inputData[0] selects the header section and defaults to 0. A section index past the
            /// end, or a section without Cells, gives 0.
            /// </summary>
            public static object GetColumnHeaderCellCount(Control remoteControl, object inputData) {
                return ExecuteOnUiThread(remoteControl,
                                         () => {
                    int sectionIndex = ToIntFromArray(inputData, 0);

                    object cells = TryGetProperty(
                        TryGetIndexed(TryGetProperty(remoteControl, "ColumnHeaders"), sectionIndex),
                        "Cells");

                    object count = null;

                    if (cells != null) {
                        count = TryGetProperty(cells, "Count");
                    }

                    return count == null ? 0 : ToInt(count);
                });
            }

            /// <summary>
            /// Same as GetColumnHeaderCellCount, applied to the ColumnFooters sections.
            /// </summary>
            public static object GetColumnFooterCellCount(Control remoteControl, object inputData) {
                return ExecuteOnUiThread(remoteControl,
                                         () => {
                    int sectionIndex = ToIntFromArray(inputData, 0);

                    object cells = TryGetProperty(
                        TryGetIndexed(TryGetProperty(remoteControl, "ColumnFooters"), sectionIndex),
                        "Cells");

                    object count = null;

                    if (cells != null) {
                        count = TryGetProperty(cells, "Count");
                    }

                    return count == null ? 0 : ToInt(count);
                });
            }

            /// <summary>
            /// A bool RowHeadersVisible decides the result. Without it, a RowHeadersWidth above
            /// zero counts as having row headers, and otherwise the result is false.
            /// </summary>
            public static object HasRowHeaders(Control remoteControl, object inputData) {
                return ExecuteOnUiThread(remoteControl,
                                         () => {
                    try {
                        object visible = TryGetProperty(remoteControl, "RowHeadersVisible");

                        if (visible is bool) {
                            return (bool) visible;
                        }

                        object width = TryGetProperty(remoteControl, "RowHeadersWidth");

                        if (width != null) {
                            return ToInt(width) > 0;
                        }
                    }
                    catch {
                    }

                    return false;
                });
            }

            /// <summary>
            /// Fills a CellTypeInfo with the cell's runtime type Name and FullName, plus the names
            /// from its EditType and ValueType properties. An unresolved address gives a
            /// CellTypeInfo with its default values.
            /// </summary>
            public static object GetCellTypeInfo(Control remoteControl, object inputData) {
                return ExecuteOnUiThread(remoteControl,
                                         () => {
                    string scope;
                    int indexA, indexB;
                    ReadAddress(inputData, out scope, out indexA, out indexB);

                    object cell = ResolveCell(remoteControl, scope, indexA, indexB);

                    if (cell == null) {
                        return new CellTypeInfo();
                    }

                    Type cellType = cell.GetType();
                    string editTypeFullName = GetTypeFullName(TryGetProperty(cell, "EditType"));
                    string valueTypeFullName = GetTypeFullName(TryGetProperty(cell, "ValueType"));

                    return new CellTypeInfo {
                        TypeName = cellType.Name,
                        TypeFullName = cellType.FullName,
                        EditTypeFullName = editTypeFullName,
                        ValueTypeFullName = valueTypeFullName
                    };
                });
            }

            /// <summary>
            /// Resolves the address and returns DisplayText when it is non-null, otherwise Value as
            /// text, otherwise an empty string.
            /// </summary>
            public static object GetCellValue(Control remoteControl, object inputData) {
                return ExecuteOnUiThread(remoteControl,
                                         () => {
                    string scope;
                    int indexA, indexB;
                    ReadAddress(inputData, out scope, out indexA, out indexB);

                    object cell = ResolveCell(remoteControl, scope, indexA, indexB);

                    if (cell == null) {
                        return string.Empty;
                    }

                    //DisplayText prop
                    //Gets cell value as a string for display.
                    //The text that is displayed within the cell. Null if the Value cannot be converted into a string for display.
                    //In cell type (GridCell, MaskCell, etc), it is a property defined on the Base class.
                    //it is public except for DateTimeCell.

                    object displayText = TryGetProperty(cell, "DisplayText");
                    if (displayText != null) {
                        return displayText.ToString();
                    }

                    //In generic row cell, text returned by Value is not the same as text in row.
                    //Returns non-formatted value of the actual value stored in cell.
                    object value = TryGetProperty(cell, "Value");

                    return value == null ? string.Empty : value.ToString();
                });
            }

            /// <summary>
            /// inputData is object[] { scope, indexA, indexB, ..., value }, and the new value is
            /// read from element 4, so an array shorter than five writes null. On success the
            /// written value is returned; any failure gives null.
            /// </summary>
            public static object SetCellValue(Control remoteControl, object inputData) {
                return ExecuteOnUiThread(remoteControl,
                                         () => {
                    string scope;
                    int indexA, indexB;
                    ReadAddress(inputData, out scope, out indexA, out indexB);

                    // generic row cell only accepts row cell(scope="data")
                    // GrapeCity multirow doesn't distinguish between row cell and cell. all row cell is cell.
                    if (!string.Equals(scope, "data", StringComparison.OrdinalIgnoreCase)) {
                        return null;
                    }

                    object cell = ResolveCell(remoteControl, scope, indexA, indexB);

                    if (cell == null) {
                        return null;
                    }

                    object val = ToObjectFromArray(inputData, 4);

                    try {
                        // A cell type without a Value property makes GetProperty return null, and
                        // the resulting exception inside this try also gives null.
                        cell.GetType()
                            .GetProperty("Value",
                                         BindingFlags.Instance | BindingFlags.Public |
                                         BindingFlags.NonPublic)
                            .SetValue(cell, val, null);
                    }
                    catch {
                        return null;
                    }

                    return val;
                });
            }

            // Computes an on-screen rectangle for a cell:
            // takes the client rectangle from GetCellRectangle, clips it to the control's
            // client area and converts it to screen coordinates.
            public static object GetCellScreenRectangle(Control remoteControl, object inputData) {
                return ExecuteOnUiThread(remoteControl,
                                         () => {
                    // inputData: object[] { scope, indexA, indexB, ... }
                    object precomputed = GetCellRectangle(remoteControl, inputData);
                    Rectangle rectClient = precomputed is Rectangle ? (Rectangle)precomputed : Rectangle.Empty;

                    // GetCellRectangle runs inline here because this lambda is already on the UI
                    // thread. An empty rectangle, or one clipped to under 2 px, gives Empty
                    // instead of a screen rectangle.
                    if (rectClient.IsEmpty) {
                        return Rectangle.Empty;
                    }

                    // clientクライアント矩形 → スクリーン矩形へ
                    Rectangle rectScreen = ClipToControlClient(remoteControl, rectClient);
                    if (rectScreen.IsEmpty) {
                        return Rectangle.Empty;
                    }

                    // For example, client rectangle (10, 20, 50, 15) on a control whose client
                    // origin is at screen (100, 200) gives (110, 220, 50, 15).
                    return ClientRectToScreenRect(remoteControl, rectScreen);
                });
            }

            //api

            /// <summary>
            /// Returns the client coordinates rectangle for the specified cell.
            /// </summary>
            public static object GetCellRectangle(Control remoteControl, object inputData) {
                return ExecuteOnUiThread(remoteControl, () => {
                    //inputData is (scope, indexA, indexB, ...)
                    string scope;
                    int indexA, indexB;
                    ReadAddress(inputData, out scope, out indexA, out indexB);

                    // Only the exact scope "data" takes the row/cell display-rectangle path. Its
                    // alias "row" and the header and footer scopes go through the CellScope
                    // overload instead.
                    bool isData = string.Equals(scope, "data", StringComparison.OrdinalIgnoreCase);

                    //Generic data with header collection
                    if (isData) {
                        // Refresh invalidates the control and Update processes the paint at once.
                        // The control has therefore painted its current state before the display
                        // rectangle is queried.
                        remoteControl.Refresh();
                        remoteControl.Update();

                        Rectangle rectCell1;
                        if (TryGetCellDisplayRectangle(remoteControl, indexA, indexB, includeScroll: true, out rectCell1)) {
                            return rectCell1;
                        }
                    }
                    else {
                        Rectangle rectHeader;
                        if (TryGetCellDisplayRectangleByCellScope(remoteControl, scope, indexA, indexB,
                                                                  includeScroll: true, out rectHeader)) {
                            return rectHeader;
                        }
                    }


                    // This is reached when the display-rectangle methods are missing or give an
                    // unusable rectangle. It takes the resolved cell's Bounds, then Rectangle,
                    // then DisplayRectangle. ?? skips only null values, so a non-null Bounds that
                    // is not a Rectangle ends the chain and gives Empty.
                    object cell = ResolveCell(remoteControl, scope, indexA, indexB);
                    if (cell == null) {
                        return Rectangle.Empty;
                    }

                    object rectObj = TryGetProperty(cell, "Bounds") ?? TryGetProperty(cell, "Rectangle");

                    if (rectObj == null) {
                        rectObj = TryGetProperty(cell, "DisplayRectangle");
                    }

                    Rectangle rect;

                    if (rectObj is Rectangle) {
                        rect = (Rectangle)rectObj;
                    }
                    else {
                        return Rectangle.Empty;
                    }

                    //smart detection. sometimes GrapeCity coordinates are 0,0 based.
                    if (isData) {
                        // A data cell whose rectangle lies inside the row's own width and height
                        // is treated as row-relative and shifted by the row's origin. With row
                        // Bounds (0, 120, 600, 40), a cell at (80, 10, 100, 20) becomes (80, 130,
                        // 100, 20), while a cell at Y 130 is left unchanged.
                        object rows = TryGetProperty(remoteControl, "Rows");
                        object row  = TryGetIndexed(rows, indexA);
                        object rowBoundsObj = null;
                        if (row != null) {
                            rowBoundsObj = TryGetProperty(row, "Bounds");
                        }

                        if (rowBoundsObj is Rectangle) {
                            Rectangle rowBounds = (Rectangle)rowBoundsObj;
                            bool looksClientRelative = rect.X >= 0
                                && rect.X < rowBounds.Width
                                && rect.Y >= 0
                                && rect.Y < rowBounds.Height;

                            if (looksClientRelative) {
                                Rectangle corrected = rect;
                                corrected.X = rowBounds.X + rect.X;
                                corrected.Y = rowBounds.Y + rect.Y;
                                rect = corrected;
                            }
                        }
                    }

                    return rect;
                });
            }

            //It is designed to satisfy 3-pattern
            //control is visible/not visible, collapsed/expanded
            //developers do not hide row deliberately, they hide column deliberately. therefore the performance requirement should be imposed on the column.
            //developers may collapse one section of row deliberately.
            /// <summary>
            /// Returns the first cell address [scope, sectionOrRowIndex, cellIndex] at the given screen coordinates [x, y],
            /// scanning ColumnHeaders, ColumnFooters, and Rows.
            /// Returns null if no cell is hit.
            /// </summary>
            public static object HitTestCell(Control remoteControl, object inputData) {
                return ExecuteOnUiThread(remoteControl, () => {
                    try {
                        // inputData is object[] { screenX, screenY }, and fewer than two elements
                        // give null. The point is converted to client coordinates once, and every
                        // comparison below is made in client space.
                        object[] args = inputData as object[];

                        if (args == null || args.Length < 2) {
                            return null;
                        }

                        int screenX = ToInt(args[0]);
                        int screenY = ToInt(args[1]); 

                        // Convert the screen coordinates to client coordinates.
                        Point clientPoint = remoteControl.PointToClient(new Point(screenX, screenY));

                        // Iterate column header sections (we return scope and indices when a cell contains the point)
                        object colHeaders = ResolveColumnHeaderSections(remoteControl);
                        int colHeaderSectionCount = 0;

                        if (colHeaders != null) {
                            colHeaderSectionCount = ToInt(TryGetProperty(colHeaders, "Count"));
                        }

                        // Header sections are scanned before footers and rows, and the first cell
                        // whose Rectangle contains the point wins. Header and footer rectangles
                        // are compared as they are, with no row-relative shift.
                        for (int rowIdx = 0; rowIdx < colHeaderSectionCount; rowIdx++) {
                            object rowObj = TryGetIndexed(colHeaders, rowIdx);
                            object cells = TryGetProperty(rowObj, "Cells");
                            int cellCount = 0;

                            if (cells != null) {
                                cellCount = ToInt(TryGetProperty(cells, "Count"));
                            }

                            for (int cellIndex = 0; cellIndex < cellCount; cellIndex++) {
                                object cellObj = TryGetIndexed(cells, cellIndex);
                                Rectangle rect = GetRectangleSafe(cellObj);

                                if (!rect.IsEmpty && rect.Contains(clientPoint)) {
                                    // The hit uses the object[] { scope, index, cellIndex } layout
                                    // that ReadAddress decodes, so it can be passed straight back
                                    // into GetCellRectangle or GetCellValue.
                                    return new object[] { "colheader", rowIdx, cellIndex };
                                }
                            }
                        }

                        // Iterate column footer sections
                        object colFooters = ResolveColumnFooterSections(remoteControl);
                        int colFooterSectionCount = 0;

                        if (colFooters != null) {
                            colFooterSectionCount = ToInt(TryGetProperty(colFooters, "Count"));
                        }

                        for (int rowIdx = 0; rowIdx < colFooterSectionCount; rowIdx++) {
                            object rowObj = TryGetIndexed(colFooters, rowIdx);
                            object cells = TryGetProperty(rowObj, "Cells");
                            int cellCount = 0;

                            if (cells != null) {
                                cellCount = ToInt(TryGetProperty(cells, "Count"));
                            }

                            for (int cellIndex = 0; cellIndex < cellCount; cellIndex++) {
                                object cellObj = TryGetIndexed(cells, cellIndex);
                                Rectangle rect = GetRectangleSafe(cellObj);

                                if (!rect.IsEmpty && rect.Contains(clientPoint)) {
                                    return new object[] { "colfooter", rowIdx, cellIndex };
                                }
                            }
                        }

                        // Iterate data rows and their cells, but only check visible rows
                        int rowCount = ToInt(GetRowCount(remoteControl, null));
                        // 1) 可視範囲を取得
                        int firstDisplayed = GetIntProperty(remoteControl, "FirstDisplayedRowIndex");
                        // Rows are scanned from FirstDisplayedRowIndex, else FirstVisibleRowIndex,
                        // else 0. GetIntProperty returns -1 for a missing property, which is why
                        // each fallback tests for a negative value.
                        if (firstDisplayed < 0) {
                            firstDisplayed = GetIntProperty(remoteControl, "FirstVisibleRowIndex"); // fallback
                        }
                        if (firstDisplayed < 0) 
                            firstDisplayed = 0;

                        // The scan ends at first displayed plus displayed count plus 2, capped at
                        // the row count. Without a positive visible count, every row from the
                        // first displayed one is scanned. For example, first 40, 15 visible and
                        // 1000 rows checks rows 40 to 56.
                        int visibleCount = GetIntProperty(remoteControl, "DisplayedRowCount");
                        if (visibleCount < 0) {
                            visibleCount = GetIntProperty(remoteControl, "VisibleRowCount"); // fallback
                        }

                        int endIndex = rowCount;
                        if (visibleCount > 0) {
                            endIndex = Math.Min(rowCount, firstDisplayed + visibleCount + 2); // バッファ付き
                        }

                        object rows = TryGetProperty(remoteControl, "Rows");

                        for (int rowIdx = firstDisplayed; rowIdx < endIndex; rowIdx++) {
                            object rowObj = TryGetIndexed(rows, rowIdx);

                            if (rowObj == null) {
                                continue;
                            }

                            // 2) is visible (early continue if rect does not include target point)
                            Rectangle rowRect = GetRectangleSafe(rowObj);

                            if (rowRect.IsEmpty) {
                                continue;
                            }

                            // 2) Y座標方向は同一行に対して　*必ず*　１回の判定で、Containsだと少し厳し過ぎるため、Xは左端だけ判定している
                            // もしそれでハマるところがあれば、恐らくscrollが効いていないコンテナ状態で呼び出されたものなので、扱い注意
                            if (clientPoint.Y < rowRect.Top) {
                                // This assumes rows run top to bottom: once a row starts below the
                                // point, no later row can contain it.
                                break;
                            }
                            
                            // Because the probe point sits at Left + 1, a row narrower than 2 px
                            // never matches.
                            if (!rowRect.Contains(new Point(rowRect.Left + 1, clientPoint.Y))) {
                                continue;
                            }

                            object cells = TryGetProperty(rowObj, "Cells");
                            int cellCount = 0;

                            if (cells != null) {
                                cellCount = ToInt(TryGetProperty(cells, "Count"));
                            }

                            for (int cellIndex = 0; cellIndex < cellCount; cellIndex++) {
                                object cellObj = TryGetIndexed(cells, cellIndex);
                                Rectangle rect = GetRectangleSafe(cellObj);

                                // some versions of GrapeCity return row-local coordinates (0,0 based),
                                // so normalize to client coordinates by row offset.
                                if (!rect.IsEmpty && rect.Y >= 0 && rect.Y < rowRect.Height + 2)
                                {
                                    // Unlike GetCellRectangle, this tests only Y, with 2 px of
                                    // slack on the row height, and X is shifted whenever Y
                                    // qualifies. For row (0, 300, 600, 24) and cell (50, 25, 80,
                                    // 24), 25 < 26, so the cell becomes (50, 325, 80, 24).
                                    Rectangle corrected = rect;
                                    corrected.X = rowRect.X + rect.X;
                                    corrected.Y = rowRect.Y + rect.Y;
                                    rect = corrected;
                                }

                                if (!rect.IsEmpty && rect.Contains(clientPoint)) {
                                    return new object[] { "data", rowIdx, cellIndex };
                                }
                            }
                        }
                    }
                    catch {
                    }

                    // Returns null when nothing is hit or when any exception occurs during the
                    // scan.
                    return null;
                });
            }

            /// <summary>
            /// Handles only data-scope addresses that resolve to a cell. A control without a
            /// ClearSelection method returns false before anything changes.
            /// </summary>
            public static object SetActiveCell(Control remoteControl, object inputData) {
                return ExecuteOnUiThread(remoteControl,
                                         () => {
                    string scope;
                    int indexA, indexB;
                    ReadAddress(inputData, out scope, out indexA, out indexB);

                    //only data scope can be set as active cell.
                    if (!string.Equals(scope, "data", StringComparison.OrdinalIgnoreCase)) {
                        return false;
                    }

                    object cell = ResolveCell(remoteControl, scope, indexA, indexB);

                    if (cell == null) {
                        return false;
                    }

                    //ClearSelection(): In the Selector type control, this method clears the selected row.
                    //note that it uncheck all selection checkbox, not deselect a check box.
                    //that also applies to datagridview and MultiRow

                    try {
                        MethodInfo clearSelection = remoteControl.GetType().GetMethod(
                            "ClearSelection",
                            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

                        if (clearSelection == null) {
                            return false;
                        }

                        clearSelection.Invoke(remoteControl, new object[0]);

                        //after clearing the selection, reverse the selected status of the current cell

                        bool? currentStatus = cell.GetType().GetProperty("Selected", BindingFlags.Instance | BindingFlags.Public |
                                   BindingFlags.NonPublic).GetValue(cell, null) as bool?;

                        // The value written is the negation of Selected as read after
                        // ClearSelection has run. A cell type without a Selected property throws
                        // here, and the method returns false.
                        cell.GetType().GetProperty("Selected", BindingFlags.Instance | BindingFlags.Public |
                                   BindingFlags.NonPublic).SetValue(cell, !currentStatus, null);

                        return true;
                    }
                    catch {
                        return false;
                    }
                });
            }
        }

        #endregion - GcMultiRow - 

        /// <summary>
        /// Reads and drives PosListBox through its Items, Header and named fields. Position 0 means
        /// the Header object whenever Header is non-null, and the items follow shifted by one.
        /// Every position-based method goes through GetItemAtIndex, or GetCellAtIndex for cells, to
        /// keep that mapping.
        /// </summary>
        public static class PosListBox
		{
			/// <summary>
			/// Items only needs to be IEnumerable, since it is counted by enumeration. One is added
			/// when a header exists, so 4 items plus a header gives 5.
			/// </summary>
			public static object PosListBoxGetItemsCount(Control remoteControl, object inputData)
			{
				var collection = (IEnumerable)remoteControl.GetType().GetProperty("Items").GetValue(remoteControl, null);
				var count = 0;

				foreach (var item in collection)
				{
					count++;
				}

				if (ContainsHeader(remoteControl))
				{
					count += 1;
				}

				return count;
			}

			/// <summary>
			/// Returns the boxed value of the private scrollButtonsWidth field, found through
			/// BindFlags.
			/// </summary>
			public static object PosListBoxGetScrollButtonsWidth(Control remoteControl, object inputData)
			{
				return remoteControl.GetType().GetField("scrollButtonsWidth", BindFlags).GetValue(remoteControl);
			}

			/// <summary>
			/// inputData is the int position. Returns the item's public Selected field, or false
			/// when the position has no item.
			/// </summary>
			public static object PosListBoxItemGetIsSelected(Control remoteControl, object inputData)
			{
				var index = (int)inputData;
				var item = GetItemAtIndex(remoteControl, index);

				if (item == null)
				{
					return false;
				}

				return item.GetType().GetField("Selected").GetValue(item);
			}

			/// <summary>
			/// Returns Count of the item's ItemCells field: 0 when that field is null, and null
			/// when the position has no item.
			/// </summary>
			public static object PosListBoxItemGetItemsCount(Control remoteControl, object inputData)
			{
				var index = (int)inputData;
				var item = GetItemAtIndex(remoteControl, index);

				if (item == null)
				{
					return null;
				}

				var itemCells = item.GetType().GetField("ItemCells").GetValue(item);

				if (itemCells == null)
				{
					return 0;
				}

				return itemCells.GetType().GetProperty("Count").GetValue(itemCells, null);
			}

			/// <summary>
			/// Position 0 with a header gives the literal "Header". Other positions join the
			/// Description and Amount fields as "Description - Amount", and a null field
			/// contributes an empty string.
			/// </summary>
			public static object PosListBoxItemGetText(Control remoteControl, object inputData)
			{
				var index = (int)inputData;

				if (index == 0 && ContainsHeader(remoteControl))
				{
					return "Header";
				}

				var item = GetItemAtIndex(remoteControl, index);

				if (item == null)
				{
					return null;
				}

				return item.GetType().GetField("Description").GetValue(item) + " - " + item.GetType().GetField("Amount").GetValue(item);
			}

			/// <summary>
			/// Returns attribute rows from GetDynamicAttributes for the item, or an empty list when
			/// the position has no item.
			/// </summary>
			public static object PosListBoxItemGetDynamicAttributes(Control remoteControl, object inputData)
			{
				var attributes = new List<object[]>();
				var index = (int)inputData;
				var item = GetItemAtIndex(remoteControl, index);

				if (item == null)
				{
					return attributes;
				}

				attributes = GetDynamicAttributes(item);

				return attributes;
			}

			/// <summary>
			/// Invokes the control's own MeasureItem, at any visibility, with the item as its only
			/// argument, and returns its result as is.
			/// </summary>
			public static object PosListBoxItemGetHeight(Control remoteControl, object inputData)
			{
				var index = (int)inputData;
				var item = GetItemAtIndex(remoteControl,index);

				if (item == null)
				{
					return null;
				}

				return remoteControl.GetType().InvokeMember("MeasureItem", BindFlags | BindingFlags.InvokeMethod, null, remoteControl, new[] { item });
			}

			public static object PosListBoxItemSelect(Control remoteControl, object inputData)
			{
				// inputData is written to the control's clickedIndex field first, so that field
				// holds the requested value when OnClick runs. OnClick's return value is passed
				// back.
				remoteControl.GetType().GetField("clickedIndex", BindFlags).SetValue(remoteControl, inputData);

				return remoteControl.GetType().InvokeMember("OnClick", BindFlags | BindingFlags.InvokeMethod, null, remoteControl, new object[] {new EventArgs()});
			}

			/// <summary>
			/// inputData is object[] { position, memberName }. A public field of that name is read
			/// first. When GetField returns null, the resulting exception sends the read to a
			/// public property of the same name.
			/// </summary>
			public static object PosListBoxItemGetField(Control remoteControl, object inputData)
			{
				var values = (object[])inputData;
				var index = (int)values[0];
				var field = (string)values[1];
				var item = GetItemAtIndex(remoteControl, index);

				if (item == null)
				{
					return null;
				}

				try
				{
					return item.GetType().GetField(field).GetValue(item);
				}
				catch
				{
					return item.GetType().GetProperty(field).GetValue(item, null);
				}
			}

			/// <summary>
			/// inputData is object[] { position, memberName, value }. The same field-then-property
			/// fallback applies, and the method returns null whichever member was written.
			/// </summary>
			public static object PosListBoxItemSetField(Control remoteControl, object inputData)
			{
				var values = (object[])inputData;
				var index = (int)values[0];
				var field = (string)values[1];
				var value = values[2];
				var item = GetItemAtIndex(remoteControl, index);

				if (item == null)
				{
					return null;
				}

				try
				{
					item.GetType().GetField(field).SetValue(item, value);
				}
				catch
				{
					item.GetType().GetProperty(field).SetValue(item, value, null);
				}

				return null;
			}

			/// <summary>
			/// inputData is object[] { itemPosition, cellIndex, memberName }, and the
			/// field-then-property fallback is applied to the cell.
			/// </summary>
			public static object PosListBoxItemCellGetField(Control remoteControl, object inputData)
			{
				var values = (object[])inputData;
				var itemIndex = (int)values[0];
				var cellIndex = (int)values[1];
				var field = (string)values[2];
				var cell = GetCellAtIndex(remoteControl, itemIndex, cellIndex);

				if (cell == null)
				{
					return null;
				}

				try
				{
					return cell.GetType().GetField(field).GetValue(cell);
				}
				catch
				{
					return cell.GetType().GetProperty(field).GetValue(cell, null);
				}
			}

			/// <summary>
			/// inputData is object[] { itemPosition, cellIndex, memberName, value }, and the
			/// field-then-property fallback is applied to the cell.
			/// </summary>
			public static object PosListBoxItemCellSetField(Control remoteControl, object inputData)
			{
				var values = (object[])inputData;
				var itemIndex = (int)values[0];
				var cellIndex = (int)values[1];
				var field = (string)values[2];
				var value = values[3];
				var cell = GetCellAtIndex(remoteControl, itemIndex, cellIndex);

				if (cell == null)
				{
					return null;
				}

				try
				{
					cell.GetType().GetField(field).SetValue(cell, value);
				}
				catch
				{
					cell.GetType().GetProperty(field).SetValue(cell, value, null);
				}

				return null;
			}

			/// <summary>
			/// Unlike the member accessors, inputData here is an int[] { itemPosition, cellIndex }.
			/// Returns the cell's public WidthPercent field.
			/// </summary>
			public static object PosListBoxItemCellGetWidthPercentage(Control remoteControl, object inputData)
			{
				var values = (int[])inputData;
				var itemIndex = values[0];
				var cellIndex = values[1];
				var cell = GetCellAtIndex(remoteControl, itemIndex, cellIndex);

				if (cell == null)
				{
					return null;
				}

				return cell.GetType().GetField("WidthPercent").GetValue(cell);
			}

			/// <summary>
			/// inputData is an int[] { itemPosition, cellIndex }. An unknown cell gives an empty
			/// list.
			/// </summary>
			public static object PosListBoxItemCellGetDynamicAttributes(Control remoteControl, object inputData)
			{
				var attributes = new List<object[]>();
				var values = (int[])inputData;
				var itemIndex = values[0];
				var cellIndex = values[1];
				var cell = GetCellAtIndex(remoteControl, itemIndex, cellIndex);

				if (cell == null)
				{
					return attributes;
				}

				attributes = GetDynamicAttributes(cell);

				return attributes;
			}

			/// <summary>
			/// A header exists when the public Header property is non-null. The property is read
			/// again on every position lookup.
			/// </summary>
			static bool ContainsHeader(Control remoteControl)
			{
				return remoteControl.GetType().GetProperty("Header").GetValue(remoteControl, null) != null;
			}

			/// <summary>
			/// Emits one object[] { name, "No description available.", type, 10, readOnly } per
			/// public instance field, and per readable non-indexed public property, whose type
			/// passes IsSerializable. Members declared directly on Component are skipped. Fields
			/// are always reported as writable, and properties count as read-only when they lack a
			/// public setter.
			/// </summary>
			static List<object[]> GetDynamicAttributes(object obj)
			{
				var attributes = new List<object[]>();

				foreach (var field in obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
				{
					var name = field.Name;
					var type = field.FieldType;

					if (field.DeclaringType != typeof(Component) && IsSerializable(type))
					{
						var attribute = new object[] { name, "No description available.", type, 10, false };

						attributes.Add(attribute);
					}
				}

				foreach (var property in obj.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
				{
					var name = property.Name;
					var type = property.PropertyType;

					if (property.DeclaringType != typeof(Component)
						&& property.GetGetMethod(false) != null && property.GetIndexParameters().Length == 0 && IsSerializable(type))
					{
						var attribute = new object[] {name, "No description available.", type, 10, property.GetSetMethod(false) == null};

						attributes.Add(attribute);
					}
				}

				return attributes;
			}

			/// <summary>
			/// With a header, position 3 returns Items element 2. A position past the end, or a
			/// negative one, enumerates without a match and gives null.
			/// </summary>
			static object GetItemAtIndex(Control remoteControl, int index)
			{
				if (index == 0 && ContainsHeader(remoteControl))
				{
					return remoteControl.GetType().GetProperty("Header").GetValue(remoteControl, null);
				}

				if (ContainsHeader(remoteControl))
				{
					index--;
				}

				var collection = (IEnumerable)remoteControl.GetType().GetProperty("Items").GetValue(remoteControl, null);
				var i = 0;

				foreach (var item in collection)
				{
					if (i == index)
					{
						return item;
					}

					i++;
				}

				return null;
			}

			/// <summary>
			/// After the item is found, its ItemCells field is enumerated up to the zero-based
			/// cellIndex. An out-of-range cell gives null.
			/// </summary>
			static object GetCellAtIndex(Control remoteControl, int itemIndex, int cellIndex)
			{
				var item = GetItemAtIndex(remoteControl, itemIndex);

				if (item == null)
				{
					return null;
				}

				var itemCells = (IEnumerable)item.GetType().GetField("ItemCells").GetValue(item);
				var i = 0;

				foreach (var itemCell in itemCells)
				{
					if (i == cellIndex)
					{
						return itemCell;
					}

					i++;
				}

				return null;
			}

			/// <summary>
			/// Arrays are judged by their element type, and only one level is unwrapped, so for
			/// int[][] the type tested is int[].
			/// </summary>
			static bool IsSerializable(Type type)
			{
				if (type.IsArray)
				{
					type = type.GetElementType();
				}

				return type.IsSerializable;
			}

			/// <summary>
			/// Covers instance and static members of any visibility. It is declared last, but
			/// static field initializers run before any method in the class reads it.
			/// </summary>
			private static BindingFlags BindFlags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		}

		public static class LinkLabel
		{
			/// <summary>
			/// Throws InvalidOperationException for anything but a LinkLabel, and otherwise clicks
			/// it through the IButtonControl interface, which LinkLabel implements explicitly.
			/// </summary>
			public static object LinkLabelClick(Control control, object inputData)
			{
				var linkLabel = control as System.Windows.Forms.LinkLabel;

				if (!(control is System.Windows.Forms.LinkLabel))
				{
					throw new InvalidOperationException("Control is not of type " + typeof(System.Windows.Forms.LinkLabel).Name);
				}

				((System.Windows.Forms.IButtonControl)linkLabel).PerformClick();

				return null;
			}

			/// <summary>
			/// Prefers the first link's LinkData as text. Otherwise it returns the part of the
			/// label text covered by LinkArea when that area lies fully inside the text, so text
			/// "Open docs" with LinkArea(5, 4) gives "docs". Other controls and empty or
			/// out-of-range areas give null.
			/// </summary>
			public static object LinkLabelGetUrl(Control control, object inputData)
			{
				var linkLabel = control as System.Windows.Forms.LinkLabel;

				if (linkLabel == null)
				{
					return null;
				}

				if (linkLabel.Links.Count > 0)
				{
					var link = linkLabel.Links[0];

					if (link.LinkData != null)
					{
						return link.LinkData.ToString();
					}
				}

				var linkArea = linkLabel.LinkArea;
				var text = linkLabel.Text;

				if (linkArea.Start >= 0 && linkArea.Length > 0
					&& linkArea.Start + linkArea.Length <= text.Length)
				{
					return text.Substring(linkArea.Start, linkArea.Length);
				}

				return null;
			}
		}

		public static class ListBox
		{
			/// <summary>
			/// Accepts either a ComboBox or a ListBox and returns GetItemText of the selected item,
			/// the text as the control formats it. No selection, or another control type, gives
			/// null.
			/// </summary>
			public static object ComboListBoxGetSelectedItemText(Control remoteControl, object inputData)
			{
				var combo = remoteControl as System.Windows.Forms.ComboBox;
				var listBox = remoteControl as System.Windows.Forms.ListBox;
				
				if (combo != null)
				{
					var selection = combo.SelectedItem;
					
					if (selection != null)
					{
						return combo.GetItemText(selection);
					}
				}
				else if (listBox != null)
				{
					var selection = listBox.SelectedItem;
					
					if (selection != null)
					{
						return listBox.GetItemText(selection);
					}
				}

				return null;
			}

			/// <summary>
			/// A null inputData clears the selection. Otherwise the first item whose GetItemText
			/// equals the string, compared case-sensitively, is selected. With no match the method
			/// throws WinFormsProxyException and leaves the current selection unchanged.
			/// </summary>
			public static object ComboBoxSetSelectedItemText(Control control, object inputData)
			{
				var comboBox = control as System.Windows.Forms.ComboBox;

				if (comboBox == null)
				{
					throw new InvalidOperationException("Control is not of type " + typeof(System.Windows.Forms.ComboBox).Name);
				}

				var inputString = (string)inputData;

				if (inputString == null)
				{
					comboBox.SelectedItem = null;

					return null;
				}

				foreach (var item in comboBox.Items)
				{
					if (comboBox.GetItemText(item) == inputString)
					{
						comboBox.SelectedItem = item;

						return null;
					}
				}

				throw new WinFormsProxyException("No item with text '" + inputString + "' found.");
			}

			/// <summary>
			/// The ListBox counterpart, with the same null, match and no-match behaviour.
			/// </summary>
			public static object ListBoxSetSelectedItemText(Control control, object inputData)
			{
				var listBox = control as System.Windows.Forms.ListBox;

				if (listBox == null)
				{
					throw new InvalidOperationException("Control is not of type " + typeof(System.Windows.Forms.ListBox).Name);
				}

				var inputString = (string)inputData;

				if (inputString == null)
				{
					listBox.SelectedItem = null;

					return null;
				}

				foreach (var item in listBox.Items)
				{
					if (listBox.GetItemText(item) == inputString)
					{
						listBox.SelectedItem = item;

						return null;
					}
				}

				throw new WinFormsProxyException("No item with text '" + inputString + "' found.");
			}
		}

		public static class ListView
		{
			/// <summary>
			/// Returns the first entry of SelectedIndices, -1 when nothing is selected, and null
			/// when the control is not a ListView.
			/// </summary>
			public static object ListViewGetSelectedItemIndex(Control remoteControl, object inputData)
			{
				var listView = remoteControl as System.Windows.Forms.ListView;

				if (listView != null)
				{
					if (listView.SelectedIndices.Count > 0)
					{
						return listView.SelectedIndices[0];
					}

					return -1;
				}

				return null;
			}

			/// <summary>
			/// inputData is the int index. The selection is always cleared first, and -1 then
			/// leaves nothing selected.
			/// </summary>
			public static object ListViewSetSelectedItemIndex(Control control, object inputData)
			{
				var listView = control as System.Windows.Forms.ListView;

				if (listView == null)
				{
					throw new InvalidOperationException("Control is not of type " + typeof(System.Windows.Forms.ListView).Name);
				}

				var selectedIndex = (int)inputData;

				listView.SelectedIndices.Clear();
				
				if (selectedIndex != -1)
				{
					listView.SelectedIndices.Add(selectedIndex);
				}

				return null;
			}

			public static object ListViewGetSelectedItemText(Control remoteControl, object inputData)
			{
				var listView = remoteControl as System.Windows.Forms.ListView;

				if (listView != null && listView.SelectedItems.Count > 0)
				{
					return listView.SelectedItems[0].Text;
				}

				return null;
			}

			/// <summary>
			/// The selection is cleared before the search, so a null input and a missing text both
			/// leave nothing selected. The first item whose Text matches exactly is selected, and
			/// no match throws.
			/// </summary>
			public static object ListViewSetSelectedItemText(Control control, object inputData)
			{
				var listView = control as System.Windows.Forms.ListView;

				if (listView == null)
				{
					throw new InvalidOperationException("Control is not of type " + typeof(System.Windows.Forms.ListView).Name);
				}

				var inputString = (string)inputData;

				listView.SelectedItems.Clear();

				if (inputString == null)
				{
					return null;
				}

				foreach (System.Windows.Forms.ListViewItem item in listView.Items)
				{
					if (item.Text == inputString)
					{
						item.Selected = true;

						return null;
					}
				}

				throw new WinFormsProxyException("No item with text '" + inputString + "' found.");
			}

			public static object ListViewGetItemsCount(Control control, object inputData)
			{
				return ((System.Windows.Forms.ListView)control).Items.Count;
			}
			public static object ListViewGetColumnsCount(Control control, object inputData)
			{
				return ((System.Windows.Forms.ListView)control).Columns.Count;
			}
			/// <summary>
			/// Returns column Index values in on-screen order. Columns 0, 1 and 2 with DisplayIndex
			/// 2, 0 and 1 give { 1, 2, 0 }.
			/// </summary>
			public static object ListViewGetColumnIndicesSortedByDisplayIndex(Control control,
			                                                                                      object inputData)
			{
				var listView = (System.Windows.Forms.ListView)control;
				var headers = new ColumnHeader[listView.Columns.Count];
				((ICollection)listView.Columns).CopyTo(headers, 0);

				Array.Sort(headers,
				           (c1, c2) => (c1.DisplayIndex.CompareTo(c2.DisplayIndex)));

				var indices = new int[headers.Length];

				for (var i = 0; i < indices.Length; ++i)
				{
					indices[i] = headers[i].Index;
				}

				return indices;
			}

			/// <summary>
			/// inputData is a screen Point. An item index is reported only when the hit item's
			/// Bounds also contain the client point, and SubItemIndex only when a sub-item was hit
			/// as well. The IndexStore is returned either way, holding whatever values were not
			/// set.
			/// </summary>
			public static object ListViewFromPoint(Control control, object inputData)
			{
				var listView = (System.Windows.Forms.ListView)control;
				var pt = (Point)inputData;
				var absolutePt = listView.PointToClient(pt);
				var ret = new IndexStore();
				var htInfo = listView.HitTest(absolutePt);
				if (htInfo.Item != null)
					if (htInfo.Item.Bounds.Contains(absolutePt))
					{
						ret.ItemIndex = htInfo.Item.Index;
						if (htInfo.SubItem != null)
							ret.SubItemIndex = htInfo.Item.SubItems.IndexOf(htInfo.SubItem);
					}

				return ret;
			}

			public static object GetColumnText(Control control, object inputData)
			{
				var listView = (System.Windows.Forms.ListView)control;
				var index = (int)inputData;
				return listView.Columns[index].Text;
			}
			/// <summary>
			/// inputData is an IndexStore. The bounds from GetClientBounds are converted from
			/// client to screen coordinates.
			/// </summary>
			public static object GetBounds(Control control, object inputData)
			{
				var listView = (System.Windows.Forms.ListView)control;
				var istStr = (IndexStore)inputData;
				var selection = GetClientBounds(listView, istStr);
				selection = listView.RectangleToScreen(selection);
				return selection;
			}
			/// <summary>
			/// For a sub-item only horizontal scrolling is done: the shift between the cells area
			/// and the sub-item bounds is sent to WindowsMethods.ScrollListView when its X part is
			/// non-zero. Without a sub-item, the item's own EnsureVisible is used. The method
			/// returns true in both cases.
			/// </summary>
			public static object EnsureVisible(Control control, object inputData)
			{
				var listView = (System.Windows.Forms.ListView)control;
				var stIndex = (IndexStore)inputData;
				ListViewItem.ListViewSubItem subitem;
				var listViewItem = GetItem(listView, stIndex, out subitem);
				if (subitem != null)
				{
					var shift = GeometryUtil.CalculateEnsureVisibleScrollPixels(GetCellsDiplayRectangle(listView),
					                                                            GetClientBounds(listView, stIndex));
					if (shift.X != 0)
						WindowsMethods.ScrollListView(listView.Handle, shift.X, 0);
				}
				else
					listViewItem.EnsureVisible();
				return true;
			}
			/// <summary>
			/// Returns a window rectangle in screen coordinates. The desktop window maps to the
			/// whole virtual screen, while a minimized window or a failing GetWindowRect gives
			/// Empty.
			/// </summary>
			public static Rectangle Win32GetElementRectangle(IntPtr hwnd)
			{
				if (hwnd == NativeMethods.GetDesktopWindow())
				{
					return SystemInformation.VirtualScreen;
				}

				if (WindowsMethods.GetWindowState(hwnd) == FormWindowState.Minimized)
				{
					return Rectangle.Empty;
				}

				RECT rect;

				if (NativeMethods.GetWindowRect(hwnd, out rect))
				{
					return RECTExtensions.ToRectangle(rect);
				}

				return Rectangle.Empty;
			}
			/// <summary>
			/// Returns true when any part of the item or sub-item bounds overlaps the cells area
			/// below the column header.
			/// </summary>
			public static object IsVisible(Control control, object inputData)
			{
				var listView = (System.Windows.Forms.ListView)control;
				var indexStore = (IndexStore)inputData;
				var itemRectangle = GetClientBounds(listView, indexStore);
				var visibleRectangle = GetCellsDiplayRectangle(listView);
				return visibleRectangle.IntersectsWith(itemRectangle);
			}
			//Helper Methods
			public static Rectangle GetCellsDiplayRectangle(System.Windows.Forms.ListView listView)
			{
				// The header rectangle of column 0 is used only for its height, which is cut from
				// the top of DisplayRectangle. A 200 px high display with a 24 px header gives Y +
				// 24 and height 176.
				var headerRectangle =
					GetElementRectangle(listView.Handle, -1, 0, true);
				var visibleRect = listView.DisplayRectangle;
				visibleRect.Y += headerRectangle.Height;
				visibleRect.Height -= headerRectangle.Height;
				return visibleRect;
			}

			/// <summary>
			/// inputData is the item index, and an index outside Items throws.
			/// </summary>
			public static object HasFocus(Control control, object inputData)
			{
				var listView = (System.Windows.Forms.ListView)control;
				var itemIndex = (int)inputData;
				return listView.Items[itemIndex].Focused;
			}

			/// <summary>
			/// Focuses the ListView, makes the item its FocusedItem, and returns the item's Focused
			/// state as read afterwards.
			/// </summary>
			public static object Focus(Control control, object inputData)
			{
				var listView = (System.Windows.Forms.ListView)control;
				var itemIndex = (int)inputData;
				var item = listView.Items[itemIndex];
				listView.Focus();
				listView.FocusedItem = item;
				return item.Focused;
			}

			public static object GetSelected(Control control, object inputData)
			{
				var listView = (System.Windows.Forms.ListView)control;
				var itemIndex = (int)inputData;
				return listView.Items[itemIndex].Selected;
			}

			/// <summary>
			/// inputData is a KeyValuePair&lt;int, bool&gt; of item index and desired state.
			/// Returns the Selected state read back after the write.
			/// </summary>
			public static object SetSelected(Control control, object inputData)
			{
				var listView = (System.Windows.Forms.ListView)control;
				var nameValue = (KeyValuePair<int, bool>)inputData;
				var itemIndex = nameValue.Key;
				var item = listView.Items[itemIndex];
				item.Selected = nameValue.Value;
				return item.Selected;
			}

			/// <summary>
			/// Replaces the selection with the single item at inputData, and returns true when the
			/// value returned by SelectedIndices.Add equals 1.
			/// </summary>
			public static object Select(Control control, object inputData)
			{
				var listView = (System.Windows.Forms.ListView)control;
				var itemIndex = (int)inputData;
				listView.SelectedIndices.Clear();
				return listView.SelectedIndices.Add(itemIndex) == 1;
			}

			/// <summary>
			/// Returns the sub-item's text when the IndexStore names a sub-item within range, and
			/// otherwise the item's own text.
			/// </summary>
			public static object GetText(Control control, object inputData)
			{
				var listView = (System.Windows.Forms.ListView)control;
				var indexStore = (IndexStore)inputData;
				var item = GetItem(listView, indexStore, out var subItem);
				if (subItem != null)
					return subItem.Text;
				return item.Text;
			}

			/// <summary>
			/// inputData is a KeyValuePair&lt;IndexStore, string&gt;. The text is written to the
			/// sub-item when it is in range, and otherwise to the item.
			/// </summary>
			public static object SetText(Control control, object inputData)
			{
				var listView = (System.Windows.Forms.ListView)control;
				var nameValue = (KeyValuePair<IndexStore, string>)inputData;
				var indexStore = nameValue.Key;
				var item = GetItem(listView, indexStore, out var subItem);
				
				if (subItem != null)
					subItem.Text = nameValue.Value;
				else
					item.Text = nameValue.Value;
				
				return null;
			}

			/// <summary>
			/// A SubItemIndex above 0 returns null. For the item, ImageIndex wins over ImageKey,
			/// and the image is taken from the item's ImageList.
			/// </summary>
			public static object GetImage(Control control, object inputData)
			{
				var listView = (System.Windows.Forms.ListView)control;
				var indexStore = (IndexStore)inputData;
				
				if (indexStore.SubItemIndex > 0)
				{
					return null;
				}
				
				var itemIndex = indexStore.ItemIndex;
				var item = listView.Items[itemIndex];
				var imageList = item.ImageList;
				var imageIndex = item.ImageIndex;
				
				if (imageIndex > -1)
				{
					return imageList.Images[imageIndex];
				}
				
				var imageKey = item.ImageKey;
				
				if (!string.IsNullOrEmpty(imageKey))
				{
					return imageList.Images[imageKey];
				}
				
				return null;
			}

			public static object GetChecked(Control control, object inputData)
			{
				var listView = (System.Windows.Forms.ListView)control;
				var itemIndex = (int)inputData;
				return listView.Items[itemIndex].Checked;
			}

			/// <summary>
			/// inputData is a KeyValuePair&lt;int, bool&gt; of item index and desired state.
			/// Returns Checked as read back after the write.
			/// </summary>
			public static object SetChecked(Control control, object inputData)
			{
				var listView = (System.Windows.Forms.ListView)control;
				var nameValue = (KeyValuePair<int, bool>)inputData;
				var itemIndex = nameValue.Key;
				var item = listView.Items[itemIndex];
				item.Checked = nameValue.Value;
				return item.Checked;
			}

			public static object GetColumnDisplayIndex(Control control, object inputData)
			{
				var listView = (System.Windows.Forms.ListView)control;
				var itemIndex = (int)inputData;
				return listView.Columns[itemIndex].DisplayIndex;
			}

			/// <summary>
			/// Returns the Name of the group of the item in the IndexStore, or null when the item
			/// has no group.
			/// </summary>
			public static object GetGroupName(Control control, object inputData)
			{
			    return
			        InvokeGroupFunc(
			            control,
			            inputData,
			            group => group.Name);
			}

		    public static object GetGroupHeader(Control control, object inputData)
		    {
		        return
		            InvokeGroupFunc(
		                control,
		                inputData,
		                group => group.Header);
		    }

		    /// <summary>
		    /// Returns the column image by ImageIndex, else by ImageKey, from the column's
		    /// ImageList, and null when neither is set.
		    /// </summary>
		    public static object GetColumnImage(Control control, object inputData)
			{
				var listView = (System.Windows.Forms.ListView)control;
				var columnIndex = (int)inputData;
				var column = listView.Columns[columnIndex];
				var imageList = column.ImageList;
				var imageIndex = column.ImageIndex;
				
				if (imageIndex > -1)
				{
					return imageList.Images[imageIndex];
				}
				
				var imageKey = column.ImageKey;
				
				if (!string.IsNullOrEmpty(imageKey))
				{
					return imageList.Images[imageKey];
				}
				
				return null;
			}

			/// <summary>
			/// When SubItemIndex lies within the item's SubItems, subItem is set to that sub-item;
			/// otherwise subItem is null. The item index itself is not range-checked, so a bad
			/// index throws from Items.
			/// </summary>
			static ListViewItem GetItem(System.Windows.Forms.ListView listView, IndexStore indexStore,
			                                   out ListViewItem.ListViewSubItem subItem)
			{
				var item = listView.Items[indexStore.ItemIndex];
				subItem = (indexStore.SubItemIndex > -1 && indexStore.SubItemIndex < item.SubItems.Count)
				          ? item.SubItems[indexStore.SubItemIndex]
				          : null;
				return item;
			}

			/// <summary>
			/// A sub-item keeps its Bounds position but takes its width from the column header at
			/// the same index. The first sub-item instead uses the native element rectangle mapped
			/// back to client coordinates. Without a sub-item, the item's Entire bounds are used.
			/// </summary>
			static Rectangle GetClientBounds(System.Windows.Forms.ListView listView, IndexStore indexStore)
			{
				ListViewItem.ListViewSubItem subItem;
				var item = GetItem(listView, indexStore, out subItem);
				Rectangle selection;

				if (subItem != null)
				{
					selection = subItem.Bounds;
					var header = listView.Columns[indexStore.SubItemIndex];
					selection.Width = header.Width;

					if (indexStore.SubItemIndex == 0)
					{
						var displayRectangle = GetElementRectangle(listView.Handle,
						                                           indexStore.ItemIndex, indexStore.SubItemIndex, false);
						selection = listView.RectangleToClient(displayRectangle);
					}
				}
				else
				{
					selection = item.GetBounds(ItemBoundsPortion.Entire);
				}

				return selection;
			}
			/// <summary>
			/// Orders two headers by DisplayIndex, the same rule as the lambda in
			/// ListViewGetColumnIndicesSortedByDisplayIndex.
			/// </summary>
			static int CompareDisplayIndex(ColumnHeader h1, ColumnHeader h2)
			{
				return h1.DisplayIndex.CompareTo(h2.DisplayIndex);
			}

			/// <summary>
			/// The header rectangle of colIndex gives X and width. For cells, the item rectangle of
			/// the matching sub-item gives Y and a height one pixel larger; the item rectangle is
			/// used alone when no header rectangle exists. The rectangle is then shifted by the
			/// window's screen position and by the horizontal scroll position. For example, header
			/// (100, 0, 80, 24), a row at Y 40 with height 17, the window at (500, 300) and scroll
			/// 30 give (570, 340, 80, 18).
			/// </summary>
			static Rectangle GetElementRectangle(IntPtr lvHandle, int itemIndex, int colIndex,
			                                            bool isHeader)
			{
				// if the cell is located on screen
				// note that the coordinates are client so have to translate to screen

				Rectangle? rect = null;

				var headerRect = WindowsMethods.GetListViewHeaderRect(lvHandle, colIndex);

				if (headerRect != null)
				{
					rect = headerRect;
				}

				if (!isHeader)
				{
					var subItemIndex = RetrieveSubItemIndexForColumn(lvHandle, colIndex);
					var itemRect = WindowsMethods.GetListViewItemRect(lvHandle,
					                                                           itemIndex, subItemIndex);

					if (itemRect != null)
					{
						var tempItemRect = itemRect.Value;
						tempItemRect.Height += 1;

						var finalrect = rect ?? tempItemRect;
						rect = new Rectangle(finalrect.Left, tempItemRect.Top, finalrect.Width, tempItemRect.Height);
					}
				}

				if (rect != null)
				{
					var clientRect =
						rect.Value;
					clientRect.Offset(Win32GetElementRectangle(lvHandle).Location);

					// we're inside the client rectangle
					// check if scrolled

					int min, max, pos, page;
					
					if (WindowsMethods.GetScrollInfo(lvHandle, ScrollBarObject.Horizontal, out min,
					                                                 out max, out pos, out page))
					{
						clientRect.Offset(-pos, 0);
					}

					rect = clientRect;
				}

				return rect ?? Rectangle.Empty;
			}

			// Below two functions are written to calculate List view item coordinate relative to 
			// listview when it is place on DataGridView or any other Window

			static int RetrieveSubItemIndexForColumn(IntPtr lvHandle, int index)
			{
				// Reads the sub-item index that the native column info reports for this column;
				// title and width are read but discarded.
				string title;
				int subItemIndex, width;

				WindowsMethods.GetListViewColumnInfo(lvHandle, index,
				                                                  WindowsMethods.OwnerQuery.Index,
				                                                  out title, out subItemIndex, out width);
				return subItemIndex;
			}

		    /// <summary>
		    /// Shared body of the group getters. It takes the item from the IndexStore and applies
		    /// groupFunc to its Group, or returns null when the item has no group.
		    /// </summary>
		    private static object InvokeGroupFunc(Control control, object inputData, Func<ListViewGroup, object> groupFunc)
		    {
		        var listView = (System.Windows.Forms.ListView) control;
		        var indexStore = (IndexStore) inputData;
		        var itemIndex = indexStore.ItemIndex;
		        var group = listView.Items[itemIndex].Group;
		        return
		            group == null
		              ? null
		              : groupFunc(group);
		    }
        }

		public static class TabPage
		{
			/// <summary>
			/// Looks the image up in the parent TabControl's ImageList, with ImageIndex taking
			/// precedence over ImageKey. Returns null for a non-TabPage, for a page without an
			/// image, or when there is no TabControl parent or ImageList.
			/// </summary>
			public static object TabPageGetImage(Control remoteControl, object inputData)
			{
				var tabPage = remoteControl as System.Windows.Forms.TabPage;

				if (tabPage != null)
				{
					var imageIndex = tabPage.ImageIndex;
					var imageKey = tabPage.ImageKey;
					
					if (imageIndex > -1 || !string.IsNullOrEmpty(imageKey))
					{
						var tabControl = tabPage.Parent as System.Windows.Forms.TabControl;
						
						if (tabControl != null)
						{
							var imageList = tabControl.ImageList;
							if (imageList != null)
							{
								if (imageIndex > -1)
								{
									return imageList.Images[imageIndex];
								}

								return imageList.Images[imageKey];
							}
						}
					}
				}

				return null;
			}

			/// <summary>
			/// Returns the page's position in its parent's TabPages, or null when the control is
			/// not a TabPage or its parent is not a TabControl.
			/// </summary>
			public static object TabPageGetIndex(Control remoteControl, object inputData)
			{
				var tabPage = remoteControl as System.Windows.Forms.TabPage;

				if (tabPage != null)
				{
					var tabControl = tabPage.Parent as System.Windows.Forms.TabControl;
					
					if (tabControl != null)
					{
						return tabControl.TabPages.IndexOf(tabPage);
					}
				}

				return null;
			}

			/// <summary>
			/// Returns true or false for whether this page is the parent's SelectedTab, and null
			/// when no TabControl parent exists.
			/// </summary>
			public static object TabPageGetSelected(Control remoteControl, object inputData)
			{
				var tabPage = remoteControl as System.Windows.Forms.TabPage;

				if (tabPage != null)
				{
					var tabControl = tabPage.Parent as System.Windows.Forms.TabControl;
					
					if (tabControl != null)
					{
						return tabControl.SelectedTab == tabPage;
					}
				}

				return null;
			}
			/// <summary>
			/// Throws for a non-TabPage or a page without a TabControl parent. Otherwise it selects
			/// the page through its parent, as EnsureVisible does for ancestor tab pages.
			/// </summary>
			public static object TabPageSelect(Control control, object inputData)
			{
				var tabPage = control as System.Windows.Forms.TabPage;

				if (tabPage == null)
				{
					throw new InvalidOperationException("Control is not of type " + typeof(System.Windows.Forms.TabPage).Name);
				}

				var tabControl = tabPage.Parent as System.Windows.Forms.TabControl;

				if (tabControl == null)
				{
					throw new InvalidOperationException("TabPage does not have a parent TabControl.");
				}

				tabControl.SelectTab(tabPage);

				return null;
			}
		}
	}
}
