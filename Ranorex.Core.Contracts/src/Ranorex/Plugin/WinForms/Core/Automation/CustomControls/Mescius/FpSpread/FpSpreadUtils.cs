/*
 * Reaches FarPoint spread controls through reflection, naming their properties and methods only as
 * strings. IsFarPointControl loads an assembly from a path, checks that its full name contains the
 * FarPoint name, and checks that it defines the control's runtime type. InvokeMethodInternal is
 * the entry point: it routes a method name to one of the private operations, converting dictionary
 * arguments into typed argument objects first. The cell operations run inside
 * CommonHelpers.ExecuteOnUiThread and reach cells through the control's ActiveSheet, with
 * ResolveCell choosing data, header or footer cells by scope. Failures are caught and mapped to
 * fallbacks: an empty string or dictionary, an empty rectangle, null or false.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Ranorex.Plugin.WinForms.Mescius;

namespace Ranorex.Plugin.WinForms.Core.Automation.CustomControls.Mescius.FpSpread
{
    internal static class FpSpreadUtils
    {
        /// <summary>
        /// Matched as a case-insensitive substring of the loaded assembly's full name, not compared
        /// to the whole name.
        /// </summary>
        private const string FarPointAssemblyName = "FarPoint.Win.Spread";


        /// <summary>
        /// Determines whether the given control is a FarPoint control.
        /// </summary>
        /// <param name="control"> The control to check. </param>
        /// <param name="assemblyPath"> Path to the assembly. </param>
        ///
        /// <returns>
        /// True if the specified control is a FarPoint control; otherwise, false.
        /// </returns>
        public static bool IsFarPointControl(object control, string assemblyPath)
        {
            // Any exception ends in false instead of propagating, such as a missing or invalid
            // file at assemblyPath, a null path, or a null control.
            try
            {
                var controlAssembly = Assembly.LoadFrom(assemblyPath);
                if (!controlAssembly.FullName.Contains(FarPointAssemblyName, StringComparison.OrdinalIgnoreCase))
                    return false;
                // throwOnError is false, so a name the assembly does not define yields null and
                // thus false. The lookup is by full name, so a same-named type in the loaded
                // assembly counts even if the control's type object came from another load.
                var controlType = controlAssembly.GetType(control.GetType().FullName, false);
                if (controlType == null)
                    return false;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Invokes corresponding methods of FarPoint controls.
        /// </summary>
        /// <param name="control"> The control. </param>
        /// <param name="fullTypeName"> Full Name of the type. </param>
        /// <param name="methodName"> Name of the method. </param>
        /// <param name="methodArgs"> Method arguments. </param>
        ///
        /// <returns>
        /// Return type of invoked method if exists.
        /// </returns>
        public static object InvokeMethodInternal(Control control, string fullTypeName, string methodName, object methodArgs)
        {
            // Arguments arrive either as a Dictionary<object, object>, which ToObject converts
            // into the typed argument class, or already as that class. In the second case the
            // direct cast throws if the object is of another type.
            var x = methodArgs as Dictionary<object, object>;
            // Names are matched through nameof, so renaming a private method also changes the
            // string that callers must send. An unrecognized name returns null without an error.
            switch (methodName)
            {
                // Cell-type info, cell values and the active cell share the plain MethodArgs
                // class, while rectangles and writes each take their own argument class.
                case nameof(GetCellTypeInfo):
                    return GetCellTypeInfo(control, x == null ? (MethodArgs)methodArgs : x.ToObject<MethodArgs>());
                case nameof(GetCellRectangle):
                    return GetCellRectangle(control, x == null ? (GetCellRectangleMethodArgs)methodArgs : x.ToObject<GetCellRectangleMethodArgs>());
                case nameof(GetCellValue):
                    return GetCellValue(control, x == null ? (MethodArgs)methodArgs : x.ToObject<MethodArgs>());
                // The two type-name queries ignore methodArgs and use fullTypeName instead.
                case nameof(GetControlType):
                    return GetControlType(control, fullTypeName);
                case nameof(GetControlTypeName):
                    return GetControlTypeName(control, fullTypeName);
                case nameof(SetActiveCell):
                    return SetActiveCell(control, x == null ? (MethodArgs)methodArgs : x.ToObject<MethodArgs>());
                case nameof(SetCellValue):
                    return SetCellValue(control, x == null ? (SetCellValueMethodArgs)methodArgs : x.ToObject<SetCellValueMethodArgs>());
                default:
                    return null;
            }
        }


        /// <summary>
        /// Gets cell rectangle.
        /// </summary>
        /// <param name="control"> The control. </param>
        /// <param name="methodArgs"> Method arguments </param>
        ///
        /// <returns>
        /// Rectangle.
        /// </returns>
        private static object GetCellRectangle(Control control, GetCellRectangleMethodArgs methodArgs)
        {
            return CommonHelpers.ExecuteOnUiThread(control, () =>
                                                            {
                                                                try
                                                                {
                                                                    // ActiveSheet is read on every call, so rectangles
                                                                    // are measured on whichever sheet is active at call
                                                                    // time. A null sheet throws on the next line and
                                                                    // ends in the catch.
                                                                    var sheet = CommonHelpers.TryGetProperty(control, "ActiveSheet", bindingFlagsInstancePublicNonPublic);
                                                                    // ContainingViews is read as an Array and element 0
                                                                    // is used as the view that computes rectangles. An
                                                                    // empty array throws here and falls to the catch.
                                                                    var view = ((Array)sheet.GetType().GetProperty("ContainingViews").GetValue(sheet)).GetValue(0);
                                                                    // The view method and its pane arguments depend on
                                                                    // scope. Data cells take both the row and column
                                                                    // pane, column header and footer take only the
                                                                    // column pane, and the row header takes only the row
                                                                    // pane.
                                                                    switch (methodArgs.Scope)
                                                                    {
                                                                        case ScopeType.Data:
                                                                            return CommonHelpers.InvokeMethod(view, "GetCellRectangle", new object[] { methodArgs.ActiveRowPane, methodArgs.ActiveColumnPane, methodArgs.RowIndex, methodArgs.ColumnIndex }, bindingFlagsInstancePublicNonPublic);
                                                                        case ScopeType.ColumnFooter:
                                                                            return CommonHelpers.InvokeMethod(view, "GetColumnFooterCellRectangle", new object[] { methodArgs.ActiveColumnPane, methodArgs.RowIndex, methodArgs.ColumnIndex }, bindingFlagsInstancePublicNonPublic);
                                                                        case ScopeType.ColumnHeader:
                                                                            return CommonHelpers.InvokeMethod(view, "GetColumnHeaderCellRectangle", new object[] { methodArgs.ActiveColumnPane, methodArgs.RowIndex, methodArgs.ColumnIndex }, bindingFlagsInstancePublicNonPublic);
                                                                        case ScopeType.RowHeader:
                                                                            return CommonHelpers.InvokeMethod(view, "GetRowHeaderCellRectangle", new object[] { methodArgs.ActiveRowPane, methodArgs.RowIndex, methodArgs.ColumnIndex }, bindingFlagsInstancePublicNonPublic);
                                                                        // Both an unlisted scope and any failure give
                                                                        // default(Rectangle), whose location and size are
                                                                        // all zero, so callers cannot tell a failure from a
                                                                        // zero-sized cell.
                                                                        default:
                                                                            return default(Rectangle);
                                                                    }
                                                                }
                                                                catch (Exception)
                                                                {
                                                                    return default(Rectangle);
                                                                }
                                                            });
        }


        /// <summary>
        /// Gets cell value.
        /// </summary>
        /// <param name="control"> The control. </param>
        /// <param name="methodArgs"> Method arguments </param>
        ///
        /// <returns>
        /// The cell value.
        /// </returns>
        private static object GetCellValue(Control control, MethodArgs methodArgs)
        {
            return CommonHelpers.ExecuteOnUiThread(control, () =>
                                                            {
                                                                var cell = ResolveCell(control, methodArgs.Scope, methodArgs.RowIndex, methodArgs.ColumnIndex);
                                                                // ResolveCell returns null for any lookup failure,
                                                                // which is reported here as an empty string rather
                                                                // than null.
                                                                if (cell == null)
                                                                    return string.Empty;
                                                                // Text is returned as soon as it is non-null, even
                                                                // when empty. Value is read only when Text is null,
                                                                // and a null Value also gives an empty string.
                                                                var textValue = CommonHelpers.TryGetProperty(cell, "Text", bindingFlagsInstancePublicNonPublic);
                                                                if (textValue != null)
                                                                    return textValue.ToString();

                                                                var res = CommonHelpers.TryGetProperty(cell, "Value", bindingFlagsInstancePublicNonPublic);
                                                                return res == null ? string.Empty : res.ToString();
                                                            });
        }

        /// <summary>
        /// Gets cell data type information of requested cell.
        /// </summary>
        /// <param name="control"> The control. </param>
        /// <param name="methodArgs"> Method arguments </param>
        ///
        /// <returns>
        /// Cell type information as collection.
        /// </returns>
        private static object GetCellTypeInfo(Control control, MethodArgs methodArgs)
        {
            return CommonHelpers.ExecuteOnUiThread(control, () =>
                                                            {
                                                                // Header and footer cells get no type information.
                                                                // Like an unresolved cell, they yield an empty
                                                                // dictionary rather than null, so the result keeps
                                                                // the same shape.
                                                                if (methodArgs.Scope != ScopeType.Data)
                                                                    return new Dictionary<object, object>();

                                                                var cell = ResolveCell(control, methodArgs.Scope, methodArgs.RowIndex, methodArgs.ColumnIndex);
                                                                if (cell == null)
                                                                    return new Dictionary<object, object>();
                                                                // TypeName and TypeFullName describe the cell object
                                                                // itself. EditTypeFullName and ValueTypeFullName
                                                                // come from the Editor and CellType of the cell's
                                                                // Column.
                                                                var cellType = cell.GetType();

                                                                var column = CommonHelpers.TryGetProperty(cell, "Column", bindingFlagsInstancePublicNonPublic);
                                                                var editType = CommonHelpers.GetTypeFullName(CommonHelpers.TryGetProperty(column, "Editor", bindingFlagsInstancePublicNonPublic));
                                                                var valueType = CommonHelpers.GetTypeFullName(CommonHelpers.TryGetProperty(column, "CellType", bindingFlagsInstancePublicNonPublic));

                                                                // Example: a cell whose runtime type is A.B.Cell
                                                                // yields TypeName "Cell" and TypeFullName
                                                                // "A.B.Cell".
                                                                return new Dictionary<object, object>
                                                                       {
                                                                               { "TypeName", cellType.Name },
                                                                               { "TypeFullName", cellType.FullName },
                                                                               { "EditTypeFullName", editType },
                                                                               { "ValueTypeFullName", valueType },
                                                                       };
                                                            });
        }

        /// <summary>
        /// Gets fully qualified name.
        /// </summary>
        /// <param name="control"> The control. </param>
        /// <param name="fullTypeName"> Full Name of the type. </param>
        ///
        /// <returns>
        /// The control type.
        /// </returns>
        private static object GetControlType(Control control, string fullTypeName)
        {
            try
            {
                // The name is resolved only in the control's own assembly. A name it does not
                // define yields null, while an exception, for example from a null name or null
                // control, yields an empty string. Callers therefore see two different not-found
                // results.
                return control.GetType().Assembly.GetType(fullTypeName, false)?.FullName;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets type name of control.
        /// </summary>
        /// <param name="control"> The control. </param>
        /// <param name="fullTypeName"> Full Name of the type. </param>
        ///
        /// <returns>
        /// The control type name.
        /// </returns>
        private static object GetControlTypeName(Control control, string fullTypeName)
        {
            try
            {
                // Same lookup as GetControlType, but it returns the short name without namespace:
                // "A.B.Grid" gives "Grid". Not-found and failure again give null and an empty
                // string respectively.
                return control.GetType().Assembly.GetType(fullTypeName, false)?.Name;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Sets cell value.
        /// </summary>
        /// <param name="control"> The control. </param>
        /// <param name="methodArgs"> Method arguments </param>
        ///
        /// <returns>
        /// null.
        /// </returns>
        private static object SetCellValue(Control control, SetCellValueMethodArgs methodArgs)
        {
            return CommonHelpers.ExecuteOnUiThread(control, () =>
                                                            {
                                                                // Only data cells can be written. Other scopes
                                                                // return null without touching the sheet, the same
                                                                // result as a write that throws.
                                                                if (methodArgs.Scope != ScopeType.Data)
                                                                    return null;

                                                                try
                                                                {
                                                                    // Writes go to the active sheet, so the same row and
                                                                    // column address a different cell when another sheet
                                                                    // is active.
                                                                    var activeSheet = CommonHelpers.TryGetProperty(control, "ActiveSheet", bindingFlagsInstancePublicNonPublic);
                                                                    // A Name of "text" in any letter case writes through
                                                                    // SetText with the value's string form, and a null
                                                                    // value stays null. Any other Name passes the raw
                                                                    // object to SetValue. The result is whatever
                                                                    // InvokeMethod returns.
                                                                    return methodArgs.Name.Equals("text", StringComparison.InvariantCultureIgnoreCase) ? CommonHelpers.InvokeMethod(activeSheet, "SetText", new object[] { methodArgs.RowIndex, methodArgs.ColumnIndex, methodArgs.Value?.ToString() }, bindingFlagsInstancePublicNonPublic) : CommonHelpers.InvokeMethod(activeSheet, "SetValue", new object[] { methodArgs.RowIndex, methodArgs.ColumnIndex, methodArgs.Value }, bindingFlagsInstancePublicNonPublic);
                                                                }
                                                                catch (Exception)
                                                                {
                                                                    return null;
                                                                }
                                                            });
        }

        /// <summary>
        /// Sets active cell.
        /// </summary>
        /// <param name="control"> The control. </param>
        /// <param name="methodArgs"> Method arguments </param>
        ///
        /// <returns>
        /// True if the active cell was set; otherwise, false.
        /// </returns>
        private static object SetActiveCell(Control control, MethodArgs methodArgs)
        {
            return CommonHelpers.ExecuteOnUiThread(control, () =>
                                                            {
                                                                try
                                                                {
                                                                    // Non-data scopes report false without changing the
                                                                    // active cell.
                                                                    if (methodArgs.Scope != ScopeType.Data)
                                                                        return false;

                                                                    var activeSheet = CommonHelpers.TryGetProperty(control, "ActiveSheet", bindingFlagsInstancePublicNonPublic);
                                                                    // The explicit (int, int) signature selects the
                                                                    // two-argument overload, and unlike the other calls
                                                                    // here the flags include static members and exclude
                                                                    // non-public ones. True is returned once the call
                                                                    // completes without throwing, whatever it returns.
                                                                    CommonHelpers.InvokeMethod(activeSheet, "SetActiveCell", new object[] { methodArgs.RowIndex, methodArgs.ColumnIndex }, new[] { typeof(int), typeof(int) }, bindingFlagsStaticPublicInstance);
                                                                    return true;
                                                                }
                                                                catch (Exception)
                                                                {
                                                                    return false;
                                                                }
                                                            });
        }


        /// <summary>
        /// Resolves the cell.
        /// </summary>
        /// <param name="control"> The Control. </param>
        /// <param name="scope"> The scope. </param>
        /// <param name="rowIndex"> Index of the row. </param>
        /// <param name="cellIndex"> Index of the cell. </param>
        ///
        /// <returns>
        /// The cell object.
        /// </returns>
        private static object ResolveCell(Control control, ScopeType scope, int rowIndex, int cellIndex)
        {
            try
            {
                var sheet = CommonHelpers.TryGetProperty(control, "ActiveSheet", bindingFlagsInstancePublicNonPublic);
                // Data cells come from the sheet's Cells. Header and footer cells come from the
                // Cells of the ColumnHeader, ColumnFooter or RowHeader object. Every route ends in
                // Get(row, column) with the (int, int) overload chosen explicitly.
                switch (scope)
                {
                    case ScopeType.Data:
                        var cells = CommonHelpers.TryGetProperty(sheet, "Cells", bindingFlagsInstancePublicNonPublic);
                        return CommonHelpers.InvokeMethod(cells, "Get", new object[] { rowIndex, cellIndex }, new[] { typeof(int), typeof(int) }, bindingFlagsInstancePublicNonPublic);
                    case ScopeType.ColumnHeader:
                        var colHeader = CommonHelpers.TryGetProperty(sheet, "ColumnHeader", bindingFlagsInstancePublicNonPublic);
                        var colHeaderCells = CommonHelpers.TryGetProperty(colHeader, "Cells", bindingFlagsInstancePublicNonPublic);
                        return CommonHelpers.InvokeMethod(colHeaderCells, "Get", new object[] { rowIndex, cellIndex }, new[] { typeof(int), typeof(int) }, bindingFlagsInstancePublicNonPublic);
                    case ScopeType.ColumnFooter:
                        var colFooter = CommonHelpers.TryGetProperty(sheet, "ColumnFooter", bindingFlagsInstancePublicNonPublic);
                        var colFooterCells = CommonHelpers.TryGetProperty(colFooter, "Cells", bindingFlagsInstancePublicNonPublic);
                        return CommonHelpers.InvokeMethod(colFooterCells, "Get", new object[] { rowIndex, cellIndex }, new[] { typeof(int), typeof(int) }, bindingFlagsInstancePublicNonPublic);
                    case ScopeType.RowHeader:
                        var rowHeader = CommonHelpers.TryGetProperty(sheet, "RowHeader", bindingFlagsInstancePublicNonPublic);
                        var rowHeaderCells = CommonHelpers.TryGetProperty(rowHeader, "Cells", bindingFlagsInstancePublicNonPublic);
                        return CommonHelpers.InvokeMethod(rowHeaderCells, "Get", new object[] { rowIndex, cellIndex }, new[] { typeof(int), typeof(int) }, bindingFlagsInstancePublicNonPublic);
                }
            }
            catch (Exception)
            {
            }
            // Reached for scope values outside the four cases and after any exception, so callers
            // treat null as no cell found.
            return null;
        }

        /// <summary>
        /// Instance members of any visibility, used by every reflection lookup here except the
        /// SetActiveCell invocation itself.
        /// </summary>
        private static readonly BindingFlags bindingFlagsInstancePublicNonPublic = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        /// <summary>
        /// Public instance and static members without non-public ones; only the SetActiveCell
        /// invocation uses it.
        /// </summary>
        private static readonly BindingFlags bindingFlagsStaticPublicInstance = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
    }
}
