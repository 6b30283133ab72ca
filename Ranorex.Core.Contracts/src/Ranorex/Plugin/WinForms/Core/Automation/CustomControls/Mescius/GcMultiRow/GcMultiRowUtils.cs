/*
 * Exposes named queries and a few edits on a MultiRow grid control, reaching its members through
 * property and indexer lookups by name rather than compiled references. InvokeMethodInternal maps
 * a method name to one of the public query methods, and each runs its work on the control's UI
 * thread through ExecuteOnUiThread. Cell-addressed queries share ReadAddress, which decodes a
 * [scope, indexA, indexB] array, and ResolveCell, which walks from the control to the cell object
 * for that scope. Rectangle queries try the grid's own GetCellDisplayRectangle overloads first and
 * fall back to cell bounds. GetCellScreenRectangle then clips the result to the visible area and
 * converts it to screen coordinates, while HitTestCell goes the other way, from a screen point to
 * a cell address.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Ranorex.Plugin.WinForms.Core.Automation.CustomControls.Mescius.GcMultiRow
{
  /// <summary>
  /// Holds no per-call state, so the query methods can be called in any order. The one mutable
  /// member is gcMultiRowTypeName, a public field that is not readonly.
  /// </summary>
  public static class GcMultiRowUtils
    {
        /// <summary>
        /// Full name of the grid type. Because the field is public and not readonly, any code can
        /// reassign it.
        /// </summary>
        public static string gcMultiRowTypeName = "GrapeCity.Win.MultiRow.GcMultiRow";

        /// <summary>
        /// IsGcMultiRowControl matches this text case-insensitively as a substring of the loaded
        /// assembly's full name.
        /// </summary>
        private static readonly string MultiRowAssemblyName = "GrapeCity.Win.MultiRow";

        public const int defaultTimeout = 2000;

        /// <summary>
        /// Check if <paramref name="control"/> is of type  GcMultiRow
        /// </summary>
        /// <param name="control">control to check</param>
        /// <param name="assemblyPath">path to <c>GrapeCity.Win.MultiRow.dll</c></param>
        /// <returns>true if <paramref name="control"/> is <c>GcMultiRow</c>, otherwise false</returns>
        public static bool IsGcMultiRowControl(object control, string assemblyPath)
        {
            try
            {
                // Any failure while loading, such as a missing file or a null path, falls into the
                // catch below and yields false.
                var asm = Assembly.LoadFrom(assemblyPath);
                /* This is an optimization to speed up the equality check.
                 * We only need to check if the type exists in the already loaded assembly 
                 * GrapeCity.Win.MultiRow. Avoid calling Assembly.GetTypes() on remote arbitrary assemblies.*/
                if (!asm.FullName.Contains(MultiRowAssemblyName, StringComparison.OrdinalIgnoreCase))
                    return false;

                // The control counts as a grid only if this assembly defines a type with exactly
                // the same full name as the control's runtime type. A subclass declared in some
                // other assembly therefore gives false. Passing false for throwOnError makes
                // GetType return null instead of throwing.
                return asm.GetType(control.GetType().FullName, false) != null;
            }
            catch
            {
                // A null control also ends up here, because control.GetType() throws
                // NullReferenceException inside the try.
                return false;
            }
        }

        /// <summary>
        /// Call methods on <see cref="GcMultiRow"/>
        /// </summary>
        /// <param name="control">Control (should be GcMultiRow control)</param>
        /// <param name="fullTypeName">Typename of <paramref name="control"/> (should be <see cref="GcMultiRowUtils.gcMultiRowTypeName"/>)</param>
        /// <param name="methodName">Method name</param>
        /// <param name="methodArgs">Arguments, may be null</param>
        /// <returns>The return value of the called method</returns>
        public static object InvokeMethodInternal(Control control, string fullTypeName, string methodName, object methodArgs)
        {
            // Dispatch uses nameof, so renaming a query method also changes the name callers must
            // send. An unrecognised name returns null, which callers cannot tell apart from a
            // query that itself returned null, such as HitTestCell or SetCellValue.
            switch (methodName)
            {
                case nameof(GetRowCount):
                    return GetRowCount(control, methodArgs);
                case nameof(GetColumnCount):
                    return GetColumnCount(control, methodArgs);
                case nameof(GetColumnHeaderSectionCount):
                    return GetColumnHeaderSectionCount(control, methodArgs);
                case nameof(GetColumnFooterSectionCount):
                    return GetColumnFooterSectionCount(control, methodArgs);
                case nameof(GetColumnHeaderCellCount):
                    return GetColumnHeaderCellCount(control, methodArgs);
                case nameof(GetColumnFooterCellCount):
                    return GetColumnFooterCellCount(control, methodArgs);
                case nameof(HasRowHeaders):
                    return HasRowHeaders(control, methodArgs);
                case nameof(GetCellTypeInfo):
                    return GetCellTypeInfo(control, methodArgs);
                case nameof(GetCellValue):
                    return GetCellValue(control, methodArgs);
                case nameof(GetCellScreenRectangle):
                    return GetCellScreenRectangle(control, methodArgs);
                case nameof(GetCellRectangle):
                    return GetCellRectangle(control, methodArgs);
                case nameof(HitTestCell):
                    return HitTestCell(control, methodArgs);
                case nameof(SetActiveCell):
                    return SetActiveCell(control, methodArgs);
                case nameof(SetCellValue):
                    return SetCellValue(control, methodArgs);
                default:
                    return null;
            }
        }

        #region Invoked Methods (invoked via ClrScriptingEngine via Ruby)

        public static object GetRowCount(Control remoteControl, object inputData)
        {
            // Tries three sources in order and returns the first usable count: RowCount, then
            // Rows.Count, then the DataSource's count. If none of them applies, the result is 0.
            return remoteControl.ExecuteOnUiThread(() =>
            {
                var rowCountObj = remoteControl.TryGetProperty("RowCount");
                // Any non-null RowCount is returned directly with no range check, so a RowCount of
                // 0 ends the search here.
                if (rowCountObj != null) return rowCountObj.ToInt();

                var rows = remoteControl.TryGetProperty("Rows");
                object count = null;

                if (rows != null)
                    count = rows.TryGetProperty("Count");

                // -1 means no count was found. A missing Rows.Count therefore falls through to
                // DataSource, while a Count that converts to 0 or more is returned.
                int rowCount = -1;
                if (count != null)
                    rowCount = count.ToInt();

                if (rowCount >= 0)
                    return rowCount;

                var ds = remoteControl.TryGetProperty("DataSource");
                if (ds != null)
                {
                    // ICollection is checked first because its Count is typed. Any other data
                    // source is probed for a property named Count.
                    var icount = ds as ICollection;
                    if (icount != null)
                        return icount.Count;

                    var countOfDs = ds.TryGetProperty("Count");
                    if (countOfDs != null)
                        return countOfDs.ToInt();
                }

                return 0;
            });
        }

        public static object GetColumnCount(Control remoteControl, object inputData)
        {
            return remoteControl.ExecuteOnUiThread(() =>
            {
                // The column count is taken as the number of cells in the template's row, looked
                // up as Row or, failing that, as RowTemplate. The result is 0 when the Cells
                // collection or its Count is absent.
                var template = remoteControl.TryGetProperty("Template");
                var rowTemplate = template.TryGetProperty("Row") ?? template.TryGetProperty("RowTemplate");
                var cells = rowTemplate.TryGetProperty("Cells");
                object count = null;

                if (cells != null)
                    count = cells.TryGetProperty("Count");

                return count != null ? count.ToInt() : 0;
            });
        }

        public static object GetColumnHeaderSectionCount(Control remoteControl, object inputData)
        {
            return remoteControl.ExecuteOnUiThread(() =>
            {
                // Number of column header sections. The result is 0 when the property or its Count
                // is absent.
                var colHeaders = remoteControl.TryGetProperty("ColumnHeaders");
                object count = null;

                if (colHeaders != null)
                    count = colHeaders.TryGetProperty("Count");
                return count != null ? count.ToInt() : 0;
            });
        }

        public static object GetColumnFooterSectionCount(Control remoteControl, object inputData)
        {
            return remoteControl.ExecuteOnUiThread(() =>
            {
                // Number of column footer sections, with the same rule of 0 when the property or
                // its Count is absent.
                var colFooters = remoteControl.TryGetProperty("ColumnFooters");
                object count = null;

                if (colFooters != null)
                    count = colFooters.TryGetProperty("Count");

                return count != null ? count.ToInt() : 0;
            });
        }

        public static object GetColumnHeaderCellCount(Control remoteControl, object inputData)
        {
            return remoteControl.ExecuteOnUiThread(() =>
            {
                // Element 0 of inputData is the header section index, which selects the section
                // whose cells are counted.
                var typeIndex = inputData.ToIntFromArray(0);
                var colHeaders = remoteControl.TryGetProperty("ColumnHeaders");
                var item = colHeaders.TryGetIndexed(typeIndex, "Item");
                var cells = item.TryGetProperty("Cells");
                object count = null;

                if (cells != null)
                    count = cells.TryGetProperty("Count");

                return count != null ? count.ToInt() : 0;
            });
        }

        public static object GetColumnFooterCellCount(Control remoteControl, object inputData)
        {
            return remoteControl.ExecuteOnUiThread(() =>
            {
                // Element 0 of inputData is the footer section index, which selects the section
                // whose cells are counted.
                var typeIndex = inputData.ToIntFromArray(0);
                var colFooters = remoteControl.TryGetProperty("ColumnFooters");
                var item = colFooters.TryGetIndexed(typeIndex, "Item");
                var cells = item.TryGetProperty("Cells");
                object count = null;

                if (cells != null)
                    count = cells.TryGetProperty("Count");

                return count != null ? count.ToInt() : 0;
            });
        }

        public static object HasRowHeaders(Control remoteControl, object inputData)
        {
            return remoteControl.ExecuteOnUiThread(() =>
            {
                try
                {
                    // RowHeadersVisible decides the answer whenever it yields a bool. Otherwise a
                    // positive RowHeadersWidth means headers are present, so a width of 0 gives
                    // false.
                    var v1 = remoteControl.TryGetProperty("RowHeadersVisible");
                    if (v1 is bool)
                        return (bool)v1;

                    var v2 = remoteControl.TryGetProperty("RowHeadersWidth");
                    if (v2 != null)
                        return v2.ToInt() > 0;

                    return false;
                }
                catch
                {
                    // Any exception from the lookups is reported as no row headers instead of
                    // being passed on.
                    return false;
                }
            });
        }

        public static object GetCellTypeInfo(Control remoteControl, object inputData)
        {
            return remoteControl.ExecuteOnUiThread(() =>
            {
                string scope;
                int indexA, indexB;
                // The address defaults to the data cell (0, 0) when inputData is not an object
                // array with at least three items.
                ReadAddress(inputData, out scope, out indexA, out indexB);

                var cell = ResolveCell(remoteControl, scope, indexA, indexB);
                // Four empty strings keep the result the same shape as a successful lookup, so
                // callers can index into it either way.
                if (cell == null)
                    return new object[] { "", "", "", "" };

                var type = cell.GetType();
                // EditType and ValueType are read by name. Their values are handed to
                // GetTypeFullName, which fills the last two slots of the result.
                var editType = cell.TryGetProperty("EditType");
                var valueType = cell.TryGetProperty("ValueType");

                return new object[]
                {
                type.Name,                 // cell_name
                type.FullName,             // cell_full_name
                  editType.GetTypeFullName(),    // cell_edit_type_full_name
                  valueType.GetTypeFullName()    // cell_value_type_full_name
                };
            });
        }

        public static object GetCellValue(Control remoteControl, object inputData)
        {
            return remoteControl.ExecuteOnUiThread(() =>
            {
                string scope;
                int indexA, indexB;
                ReadAddress(inputData, out scope, out indexA, out indexB);

                var cell = ResolveCell(remoteControl, scope, indexA, indexB);
                if (cell == null)
                    return string.Empty;

                // DisplayText takes precedence over Value whenever it is non-null, even when it is
                // empty. A null Value gives an empty string.
                var displayText = cell.TryGetProperty("DisplayText");
                if (displayText != null)
                    return displayText.ToString();
                var value = cell.TryGetProperty("Value");

                return value == null ? string.Empty : value.ToString();
            });
        }

        /// <summary>
        /// Maps a scope name and two indexes to a cell object. For data, a is the row and b the
        /// cell within it. For colheader/colhdr and colfooter/colftr, a is the section and b the
        /// cell. rowheader uses only a as the row, and cornerheader uses only a as the header
        /// section. Matching is case-insensitive. An unknown scope or any exception, such as an
        /// out-of-range index, returns null.
        /// </summary>
        private static object ResolveCell(Control control, string scope, int a, int b)
        {
            try
            {
                if (string.Equals(scope, "data", StringComparison.OrdinalIgnoreCase))
                {
                    var rows = control.TryGetProperty("Rows");
                    var row = rows.TryGetIndexed(a, "Item");
                    var cells = row.TryGetProperty("Cells");
                    return cells.TryGetIndexed(b, "Item");
                }

                if (string.Equals(scope, "colheader", StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(scope, "colhdr", StringComparison.OrdinalIgnoreCase))
                {
                    var colHeaders = control.TryGetProperty("ColumnHeaders");
                    var item = colHeaders.TryGetIndexed(a, "Item");
                    var cells = item.TryGetProperty("Cells");
                    return cells.TryGetIndexed(b, "Item");
                }

                if (string.Equals(scope, "colfooter", StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(scope, "colftr", StringComparison.OrdinalIgnoreCase))
                {
                    var colFooters = control.TryGetProperty("ColumnFooters");
                    var item = colFooters.TryGetIndexed(a, "Item");
                    var cells = item.TryGetProperty("Cells");
                    return cells.TryGetIndexed(b, "Item");
                }

                if (string.Equals(scope, "rowheader", StringComparison.OrdinalIgnoreCase))
                {
                    var rows = control.TryGetProperty("Rows");
                    var row = rows.TryGetIndexed(a, "Item");
                    return row.TryGetProperty("HeaderCell");
                }

                if (string.Equals(scope, "cornerheader", StringComparison.OrdinalIgnoreCase))
                {
                    var colHeaders = control.TryGetProperty("ColumnHeaders");
                    var item = colHeaders.TryGetIndexed(a, "Item");
                    return item.TryGetProperty("CornerCell");
                }
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Reads the property named Rectangle from a cell or row. A non-Rectangle value or an
        /// exception gives Rectangle.Empty, which HitTestCell treats as a reason to skip the item.
        /// </summary>
        private static Rectangle GetRectangleSafe(object cellOrElement)
        {
            try
            {
                var v = cellOrElement.TryGetProperty("Rectangle");
                if (v is Rectangle r)
                    return r;
            }
            catch { }

            return Rectangle.Empty;
        }

        /// <summary>
        /// Calls the control's GetCellDisplayRectangle(int, int, bool) overload by reflection. The
        /// exact parameter types are given so that overloads with other signatures are not picked.
        /// </summary>
        private static bool TryGetCellDisplayRectangle(
      Control remoteControl,
      int rowIndex,
      int cellIndex,
      bool includeScroll,
      out Rectangle rectClient)
        {
            rectClient = Rectangle.Empty;

            try
            {
                var m = remoteControl.GetType().GetMethod(
                    "GetCellDisplayRectangle",
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                    null,
                    new[] { typeof(int), typeof(int), typeof(bool) },
                    null);

                if (m == null)
                    return false;

                var v = m.Invoke(remoteControl, new object[] { rowIndex, cellIndex, includeScroll });
                if (!(v is Rectangle r))
                    return false;

                rectClient = r;
                // Success requires a rectangle with positive width and height. A zero-sized result
                // returns false, so GetCellRectangle falls back to the cell's own bounds even
                // though rectClient already holds the returned value.
                return !rectClient.IsEmpty && rectClient.Width > 0 && rectClient.Height > 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Counterpart of TryGetCellDisplayRectangle for header and footer scopes. It uses the
        /// six-parameter GetCellDisplayRectangle overload, whose first parameter is a CellScope
        /// enum value.
        /// </summary>
        private static bool TryGetCellDisplayRectangleByCellScope(
          Control remoteControl,
          string scope,
          int indexA,
          int indexB,
          bool includeScroll,
          out Rectangle rectClient)
        {
            rectClient = Rectangle.Empty;

            string cellScopeName;
            // Scope names are mapped to CellScope member names. This set accepts the extra aliases
            // row, header, footer, columnheader and columnfooter, which ResolveCell does not.
            // rowheader and cornerheader reach the else branch and return false.
            if (string.Equals(scope, "data", StringComparison.OrdinalIgnoreCase) ||
                string.Equals(scope, "row", StringComparison.OrdinalIgnoreCase))
                cellScopeName = "Row";
            else if (string.Equals(scope, "colhdr", StringComparison.OrdinalIgnoreCase) ||
                     string.Equals(scope, "columnheader", StringComparison.OrdinalIgnoreCase) ||
                     string.Equals(scope, "header", StringComparison.OrdinalIgnoreCase) ||
                     string.Equals(scope, "colheader", StringComparison.OrdinalIgnoreCase))
                cellScopeName = "ColumnHeader";
            else if (string.Equals(scope, "colftr", StringComparison.OrdinalIgnoreCase) ||
                     string.Equals(scope, "columnfooter", StringComparison.OrdinalIgnoreCase) ||
                     string.Equals(scope, "footer", StringComparison.OrdinalIgnoreCase) ||
                     string.Equals(scope, "colfooter", StringComparison.OrdinalIgnoreCase))
                cellScopeName = "ColumnFooter";
            else
                return false;

            try
            {
                // CellScope is looked up by name in the control's own assembly, so no compile-time
                // reference to the grid library is needed.
                var cellScopeType = remoteControl.GetType().Assembly.GetType("GrapeCity.Win.MultiRow.CellScope");
                if (cellScopeType == null || !cellScopeType.IsEnum)
                    return false;

                // Enum.Parse is case-sensitive here and throws if the member is missing. That
                // exception lands in the catch and returns false.
                var cellScopeValue = Enum.Parse(cellScopeType, cellScopeName);

                var m = remoteControl.GetType().GetMethod(
                    "GetCellDisplayRectangle",
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                    null,
                    new[] { cellScopeType, typeof(int), typeof(int), typeof(int), typeof(int), typeof(bool) },
                    null);

                if (m == null)
                    return false;

                // Row / Column / Template のどれかは 0 を渡す（使用しない前提）
                const int unused = 0;

                // For Row scope, indexA is the row index. For header and footer scopes, indexA is
                // the section index and goes in the fourth argument slot. indexB is always the
                // cell index in the fifth slot. Example: colhdr section 1, cell 3 invokes
                // (ColumnHeader, 0, 0, 1, 3, true).
                int rowIndex, colIndex;

                if (cellScopeName == "Row")
                {
                    rowIndex = indexA;
                    colIndex = 0;
                }
                else
                {
                    rowIndex = 0;
                    colIndex = indexA;
                }

                // 第3引数は未使用（unused）
                var v = m.Invoke(remoteControl, new object[] { cellScopeValue, rowIndex, unused, colIndex, indexB, includeScroll });

                if (!(v is Rectangle r))
                    return false;

                rectClient = r;
                return !rectClient.IsEmpty && rectClient.Width > 0 && rectClient.Height > 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Converts client coordinates to screen coordinates. The catch path converts the top-left
        /// and bottom-right corners separately with PointToScreen and rebuilds the rectangle from
        /// them.
        /// </summary>
        private static Rectangle ClientRectToScreenRect(Control ctl, Rectangle clientRect)
        {
            try
            {
                // .NET Core/Framework 共通でOK
                return ctl.RectangleToScreen(clientRect);
            }
            catch
            {
                // 万一の保険
                var p1 = ctl.PointToScreen(new Point(clientRect.Left, clientRect.Top));
                var p2 = ctl.PointToScreen(new Point(clientRect.Right, clientRect.Bottom));
                return Rectangle.FromLTRB(p1.X, p1.Y, p2.X, p2.Y);
            }
        }

        /// <summary>
        /// Example: with a 300×200 client area, a cell at (-10, 5, 40, 20) clips to (0, 5, 30, 20).
        /// A cell at x=299 with width 50 clips to width 1, so it is returned as Empty.
        /// </summary>
        private static Rectangle ClipToControlClient(Control ctl, Rectangle rectClient)
        {
            // 見えている部分（クリップ）で置き換え
            var clipped = Rectangle.Intersect(rectClient, ctl.ClientRectangle);

            // 画面外・完全スクロールアウトは「無効」に確定する
            // しきい値は 1px ではなく、2px推奨（要望どおり）
            if (clipped.Width <= 1 || clipped.Height <= 1)
                return Rectangle.Empty;

            return clipped;
        }

        /// <summary>
        /// Decodes [scope, indexA, indexB] from an object array. The defaults data/0/0 stay unless
        /// the array has at least three items, and a null first item keeps the data scope. Items
        /// beyond the third are ignored here, which lets SetCellValue carry more values at
        /// positions 3 and 4.
        /// </summary>
        private static void ReadAddress(object inputData, out string scope, out int indexA, out int indexB)
        {
            scope = "data";
            indexA = 0;
            indexB = 0;

            var arr = inputData as object[];
            if (arr == null || arr.Length < 3)
                return;

            if (arr[0] != null)
                scope = arr[0].ToString();
            indexA = arr[1].ToInt();
            indexB = arr[2].ToInt();
        }

        /// <summary>
        /// Finds the header section collection under either of two property names, first on the
        /// control and then on its Template. Any exception gives null.
        /// </summary>
        private static object ResolveColumnHeaderSections(Control control)
        {
            try
            {
                var colHeaders = control.TryGetProperty("ColumnHeaders") ?? control.TryGetProperty("ColumnHeaderSections");
                if (colHeaders != null) return colHeaders;

                var template = control.TryGetProperty("Template");
                return template.TryGetProperty("ColumnHeaders") ?? template.TryGetProperty("ColumnHeaderSections");
            }
            catch { return null; }
        }

        /// <summary>
        /// Footer counterpart of ResolveColumnHeaderSections, with the same lookup order and the
        /// same null result on exception.
        /// </summary>
        private static object ResolveColumnFooterSections(Control control)
        {
            try
            {
                var colFooters = control.TryGetProperty("ColumnFooters") ?? control.TryGetProperty("ColumnFooterSections");
                if (colFooters != null) return colFooters;

                var template = control.TryGetProperty("Template");
                return template.TryGetProperty("ColumnFooters") ?? template.TryGetProperty("ColumnFooterSections");
            }
            catch { return null; }
        }

        /// <summary>
        /// Builds on GetCellRectangle. A non-Rectangle or empty result stays Empty. Otherwise the
        /// client rectangle is clipped to the visible client area and converted to screen
        /// coordinates, so Rectangle.Empty is the only not-visible signal callers receive.
        /// </summary>
        public static object GetCellScreenRectangle(Control remoteControl, object inputData)
        {
            return remoteControl.ExecuteOnUiThread(() =>
            {
                var rectObj = GetCellRectangle(remoteControl, inputData);
                if (!(rectObj is Rectangle clientRect) || clientRect.IsEmpty)
                    return Rectangle.Empty;

                // ここで「クリップ」して、残りが小さければ無効
                var clipped = ClipToControlClient(remoteControl, clientRect);
                if (clipped.IsEmpty)
                    return Rectangle.Empty;

                // 画面座標に変換
                // ※DPIスケーリング考慮。RectangleToScreenが使えるならそれが最も安全
                return ClientRectToScreenRect(remoteControl, clipped);

            });
        }

        /// <summary>
        /// Returns the cell rectangle in client coordinates. Data cells first try
        /// GetCellDisplayRectangle(row, cell, true), and other scopes try the CellScope overload.
        /// If that fails, the resolved cell's own bounds are used.
        /// </summary>
        public static object GetCellRectangle(Control remoteControl, object inputData)
        {
            return remoteControl.ExecuteOnUiThread(() =>
            {
                string scope;
                int indexA, indexB;
                ReadAddress(inputData, out scope, out indexA, out indexB);

                bool isData = string.Equals(scope, "data", StringComparison.OrdinalIgnoreCase);

                if (isData)
                {
                    // Refresh invalidates the control and repaints it at once, and Update flushes
                    // any pending paint. Together they bring layout up to date before the display
                    // rectangle is queried.
                    remoteControl.Refresh(); remoteControl.Update();
                    if (TryGetCellDisplayRectangle(remoteControl, indexA, indexB, includeScroll: true, out var rectClient))
                        return rectClient;
                }
                else
                {
                    if (TryGetCellDisplayRectangleByCellScope(remoteControl, scope, indexA, indexB, includeScroll: true, out var scopeRectClient))
                        return scopeRectClient;
                }

                var cell = ResolveCell(remoteControl, scope, indexA, indexB);
                if (cell == null)
                    return Rectangle.Empty;

                // 1) セル直on（取れない環境もあるので fallback）
                var v1 = cell.TryGetProperty("Bounds") ?? cell.TryGetProperty("Rectangle") ?? cell.TryGetProperty("DisplayRectangle");
                // The ?? chain picks the first non-null of Bounds, Rectangle and DisplayRectangle.
                // If that value is not a Rectangle, the method returns Empty without trying the
                // remaining names.
                if (!(v1 is Rectangle r))
                    return Rectangle.Empty;

                // 2) 見える領域に対して補正（data のみ）
                if (isData)
                {
                    var rows = remoteControl.TryGetProperty("Rows");
                    var row = rows.TryGetIndexed(indexA, "Item");
                    var v2 = row == null ? null : row.TryGetProperty("Bounds");

                    if (v2 is Rectangle viewport)
                    {
                        // A cell rectangle whose origin lies inside the row's size is treated as
                        // relative to the row and shifted by the row's origin. Example: row bounds
                        // (0, 120, 400, 40) and cell (50, 10, 80, 20) give (50, 130, 80, 20). A
                        // cell already at Y=130 is left unchanged.
                        bool looksViewportRelative =
                            r.X >= 0 && r.X < viewport.Width &&
                            r.Y >= 0 && r.Y < viewport.Height;

                        if (looksViewportRelative)
                        {
                            var adj = r;
                            adj.X = viewport.X + r.X;
                            adj.Y = viewport.Y + r.Y;
                            r = adj;
                        }
                    }
                }

                return r;
            });
        }

        /// <summary>
        /// Maps a screen point to a cell address. Column header sections are checked first, then
        /// footer sections, then data rows. The first hit is returned as [scope, section or row,
        /// cell]; no hit, bad input or any exception gives null.
        /// </summary>
        public static object HitTestCell(Control remoteControl, object inputData)
        {
            return remoteControl.ExecuteOnUiThread(() =>
            {
                try
                {
                    var arr = inputData as object[];
                    if (arr == null || arr.Length < 2) return null;

                    var sx = arr[0].ToInt();
                    var sy = arr[1].ToInt();
                    // inputData holds screen X at position 0 and screen Y at position 1. They are
                    // converted to client coordinates so they can be compared with the rectangles
                    // the grid reports.
                    var pt = remoteControl.PointToClient(new Point(sx, sy));

                    // column headers
                    var colHeaders = ResolveColumnHeaderSections(remoteControl);
                    int colHeaderSectionCount = 0;
                    if (colHeaders != null)
                        colHeaderSectionCount = colHeaders.TryGetProperty("Count").ToInt();

                    // Header and footer cell rectangles are compared with the point unadjusted, so
                    // they are treated as client coordinates already.
                    for (int si = 0; si < colHeaderSectionCount; si++)
                    {
                        var section = colHeaders.TryGetIndexed(si, "Item");
                        var cells = section.TryGetProperty("Cells");
                        int cellCount = 0;
                        if (cells != null) cellCount = cells.TryGetProperty("Count").ToInt();

                        for (int ci = 0; ci < cellCount; ci++)
                        {
                            var cell = cells.TryGetIndexed(ci, "Item");
                            var r = GetRectangleSafe(cell);
                            if (!r.IsEmpty && r.Contains(pt))
                                return new object[] { "colheader", si, ci };
                        }
                    }

                    var colFooters = ResolveColumnFooterSections(remoteControl);
                    int colFtrSectionCount = 0;
                    if (colFooters != null)
                        colFtrSectionCount = colFooters.TryGetProperty("Count").ToInt();

                    for (int si = 0; si < colFtrSectionCount; si++)
                    {
                        var section = colFooters.TryGetIndexed(si, "Item");
                        var cells = section.TryGetProperty("Cells");
                        int cellCount = 0;
                        if (cells != null) cellCount = cells.TryGetProperty("Count").ToInt();

                        for (int ci = 0; ci < cellCount; ci++)
                        {
                            var cell = cells.TryGetIndexed(ci, "Item");
                            var r = GetRectangleSafe(cell);
                            if (!r.IsEmpty && r.Contains(pt))
                                return new object[] { "colfooter", si, ci };
                        }
                    }

                    // Rows are scanned from the first displayed index up to that index plus the
                    // displayed count plus 2, capped at RowCount. Without a positive displayed
                    // count, the scan runs to RowCount. Example: first 10, displayed 5 and
                    // RowCount 100 scan rows 10 to 16.
                    var rowCount = remoteControl.TryGetProperty("RowCount").ToInt();

                    // first visible row / displayed rows を使って走査範囲を狭める
                    var first = CommonHelpers.GetIntProperty(remoteControl, "FirstDisplayedRowIndex");
                    // A negative result means the first property gave no usable index, so the
                    // alternate name is tried, and 0 is the last resort.
                    if (first < 0)
                        first = CommonHelpers.GetIntProperty(remoteControl, "FirstVisibleRowIndex");
                    if (first < 0) first = 0;

                    // 見えている行数（取れない環境もあるので安全に）
                    var visibleCount = CommonHelpers.GetIntProperty(remoteControl, "DisplayedRowCount");
                    if (visibleCount < 0)
                        visibleCount = CommonHelpers.GetIntProperty(remoteControl, "VisibleRowCount");
                    // 少し余裕（境界のセル判定で落とさない用）
                    var last = (visibleCount > 0) ? (first + visibleCount + 2) : rowCount;
                    if (last > rowCount) last = rowCount;

                    var rows = remoteControl.TryGetProperty("Rows");

                    for (int ri = first; ri < last; ri++)
                    {
                        var row = rows.TryGetIndexed(ri, "Item");
                        if (row == null) continue;

                        // A row without a usable Rectangle is skipped. It does not end the scan,
                        // so later rows are still checked.
                        var rowRect = GetRectangleSafe(row);
                        if (rowRect.IsEmpty) continue;

                        // 上にいく・下にいくと早期break（MultiRowの行は縦に積まれるので有効）
                        if (pt.Y < rowRect.Top) break;

                        // 横方向は行の左端を代表点にして “行” を特定（cell.Contains(pt) だけの従来挙動と分離）
                        if (!rowRect.Contains(new Point(rowRect.Left + 1, pt.Y)))
                            continue;

                        var cells = row.TryGetProperty("Cells");
                        int cellCount = 0;
                        if (cells != null) cellCount = cells.TryGetProperty("Count").ToInt();

                        for (int ci = 0; ci < cellCount; ci++)
                        {
                            var cell = cells.TryGetIndexed(ci, "Item");
                            var r = GetRectangleSafe(cell);
                            if (r.IsEmpty) continue;

                            var cr = r;
                            // A cell whose Y lies within the row height plus 2 pixels is treated
                            // as row-relative and offset by the row's origin; other cells are used
                            // as reported. Example: row (0, 200, 500, 30) and cell (100, 5, 60,
                            // 20) become (100, 205, 60, 20).
                            if (cr.Y >= 0 && cr.Y < rowRect.Height + 2)
                            {
                                var adj = cr;
                                adj.X = rowRect.X + cr.X;
                                adj.Y = rowRect.Y + cr.Y;
                                cr = adj;
                            }

                            if (cr.Contains(pt))
                                return new object[] { "data", ri, ci };
                        }
                    }
                }
                catch { }

                return null;
            });
        }

        /// <summary>
        /// Only data-scope cells are accepted. ClearSelection must exist and runs first. The cell's
        /// Selected value is then read and written back inverted. A missing Selected property
        /// throws inside the try and returns false, and true means every call completed.
        /// </summary>
        public static object SetActiveCell(Control remoteControl, object inputData)
        {
            return remoteControl.ExecuteOnUiThread(() =>
            {
                string scope;
                int indexA, indexB;
                ReadAddress(inputData, out scope, out indexA, out indexB);

                if (!string.Equals(scope, "data", StringComparison.OrdinalIgnoreCase))
                    return false;

                var cell = ResolveCell(remoteControl, scope, indexA, indexB);
                if (cell == null)
                    return false;

                try
                {
                    var clearMethod = remoteControl.GetType().GetMethod("ClearSelection",
                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

                    if (clearMethod == null) return false;

                    clearMethod.Invoke(remoteControl, Array.Empty<object>());

                    var selected = cell.GetType().GetProperty("Selected", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                                       .GetValue(cell, null) as bool?;

                    cell.GetType().GetProperty("Selected", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .SetValue(cell, selected == null ? null : (bool?)!selected.GetValueOrDefault());

                    return true;
                }
                catch
                {
                    return false;
                }
            });
        }

        /// <summary>
        /// For a data-scope address, writes the text of the value at inputData position 4 into the
        /// cell's DisplayText and returns that value. A null result means the scope was not data,
        /// the cell was not found, or the write failed.
        /// </summary>
        public static object SetCellValue(Control remoteControl, object inputData)
        {
            return remoteControl.ExecuteOnUiThread(() =>
            {
                string scope;
                int indexA, indexB;
                ReadAddress(inputData, out scope, out indexA, out indexB);

                if (!string.Equals(scope, "data", StringComparison.OrdinalIgnoreCase))
                    return null;

                var cell = ResolveCell(remoteControl, scope, indexA, indexB);
                if (cell == null)
                    return null;

                var verb = inputData.ToObjectFromArray(3).ToString(); // (unused here)
                var arg = inputData.ToObjectFromArray(4);

                try
                {
                    // If the cell type has no DisplayText property, GetProperty returns null and
                    // the SetValue call throws. The catch turns that into a null result.
                    cell.GetType().GetProperty("DisplayText", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .SetValue(cell, arg?.ToString() ?? null);
                }
                catch
                {
                    return null;
                }

                return arg;

            });
        }

        #endregion Invoked Methods (invoked via ClrScriptingEngine via Ruby)
    }
}
