using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Ranorex.Core;
using Ranorex.Plugin.WinForms.Core;

namespace Ranorex.Plugin.CustomControls.Mescius.GcMultiRow
{
	/// <summary>
	/// Flavor element for Mescius GcMultiRow cells.
	/// </summary>
	public class WinFormsCoreGcMultiRowCellItemFlavorElement : FlavorElement
	{
		/// <summary>
		/// The data scope.
		/// </summary>
		public const string ScopeData = "data";

		/// <summary>
		/// The column header scope.
		/// </summary>
		public const string ScopeColumnHeader = "colheader";

		/// <summary>
		/// The column footer scope.
		/// </summary>
		public const string ScopeColumnFooter = "colfooter";

		/// <summary>
		/// The row header scope.
		/// </summary>
		public const string ScopeRowHeader = "rowheader";

		/// <summary>
		/// The corner header scope.
		/// </summary>
		public const string ScopeCornerHeader = "cornerheader";

		/// <summary>
		/// The default timeout for remote calls.
		/// </summary>
		public const int DefaultTimeout = 2000;

		/// <summary>
		/// The GcMultiRow control type name.
		/// </summary>
		public const string GcMultiRowTypeName = "GrapeCity.Win.MultiRow.GcMultiRow";

		private readonly WinFormsCoreFlavorElement wfe;
		private readonly string scope;
		private readonly int rowIndex;
		private readonly int columnIndex;
		private readonly int sectionIndex;
		private readonly int cellIndex;
		private readonly string cellTypeName;
		private readonly string cellTypeFullName;
		private readonly string editTypeFullName;
		private readonly string valueTypeFullName;

		/// <summary>
		/// Gets a value indicating whether the cell is a check box cell.
		/// </summary>
		private bool IsCellCheckbox
		{
			// Matching ignores case and needs only the suffix, so any type name ending in
			// "CheckBoxCell" qualifies; an empty name never matches.
			get { return cellTypeName.EndsWith("CheckBoxCell", StringComparison.InvariantCultureIgnoreCase); }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="WinFormsCoreGcMultiRowCellItemFlavorElement"/> class.
		/// </summary>
		public WinFormsCoreGcMultiRowCellItemFlavorElement(
			WinFormsCoreFlavorElement wfe,
			string scope,
			int rowIndex, int columnIndex,
			int sectionIndex, int cellIndex,
			string cellTypeName, string cellTypeFullName,
			string editTypeFullName, string valueTypeFullName)
			: base(WinFormsCoreFlavor.Instance.Name)
		{
			this.wfe = wfe;
			// Scope is stored trimmed and lower case, which the exact == and switch comparisons
			// elsewhere in this class rely on.
			this.scope = NormalizeScope(scope);
			this.rowIndex = rowIndex;
			this.columnIndex = columnIndex;
			this.sectionIndex = sectionIndex;
			this.cellIndex = cellIndex;
			// Type names are never null after construction, so the string calls on them need no
			// null checks.
			this.cellTypeName = cellTypeName ?? string.Empty;
			this.cellTypeFullName = cellTypeFullName ?? string.Empty;
			this.editTypeFullName = editTypeFullName ?? string.Empty;
			this.valueTypeFullName = valueTypeFullName ?? string.Empty;
		}

		private static string NormalizeScope(string scope)
		{
			if (string.IsNullOrEmpty(scope))
			{
				return ScopeData;
			}

			// Unknown or misspelt scopes fall back to "data" instead of failing, so the cell then
			// addresses row and column indices.
			switch (scope.Trim().ToLowerInvariant())
			{
				case ScopeData:
				case ScopeColumnHeader:
				case ScopeColumnFooter:
				case ScopeRowHeader:
				case ScopeCornerHeader:
					return scope.Trim().ToLowerInvariant();
				default:
					return ScopeData;
			}
		}

		/// <summary>
		/// Gets the Wfe flavor element.
		/// </summary>
		[CLSCompliant(false)]
		public WinFormsCoreFlavorElement Wfe
		{
			get { return wfe; }
		}

		/// <summary>
		/// Gets a value indicating whether the element is valid.
		/// </summary>
		public override bool Valid
		{
			get { return Wfe.Valid; }
		}

		/// <summary>
		/// Gets a value indicating whether the element is visible.
		/// </summary>
		public override bool Visible
		{
			get { return Wfe.Visible; }
		}

		/// <summary>
		/// Gets a value indicating whether the element is enabled.
		/// </summary>
		public override bool Enabled
		{
			get { return Wfe.Enabled; }
		}

		/// <summary>
		/// Gets a value indicating whether the element has focus.
		/// </summary>
		public override bool HasFocus
		{
			get { return Wfe.HasFocus; }
		}

		/// <summary>
		/// Gets a value indicating whether the element is of client rectangle type.
		/// </summary>
		public override bool IsClientRectangle
		{
			// Cell rectangles come from GetCellScreenRectangle in screen coordinates, not relative
			// to a client area.
			get { return false; }
		}

		/// <summary>
		/// Gets the element rectangle.
		/// </summary>
		public override Rectangle ElementRectangle
		{
			// Each read costs two remote calls; on any failure or unrecognized result the
			// rectangle is empty.
			get { return GetRectangle(); }
		}

		/// <summary>
		/// Ensures the element is visible.
		/// </summary>
		public override bool EnsureVisible()
		{
			return Wfe.EnsureVisible();
		}

		/// <summary>
		/// Focuses the element.
		/// </summary>
		public override void Focus()
		{
			Wfe.Focus();
		}

		/// <summary>
		/// Gets the element capabilities.
		/// </summary>
		/// <param name="parent">The parent element.</param>
		/// <param name="role">Gets the role.</param>
		/// <param name="capabilities">Gets the capabilities.</param>
		/// <param name="preferredCap">Gets the preferred capability name.</param>
		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			role = Role.Cell;
			capabilities = Array.Empty<string>();
			preferredCap = null;
		}

		/// <summary>
		/// Gets the attribute value.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="name">The attribute name.</param>
		public override object GetAttributeValue(Element element, string name)
		{
			switch (name)
			{
				case "scope":
					return scope;

				case "columnindex":
					return columnIndex;

				case "rowindex":
					return rowIndex;

				case "sectionindex":
					return sectionIndex;

				case "cellindex":
					return cellIndex;

				case "text":
					// "text" and "value" both return the raw remote value, which is an empty
					// string when the value is null or the call fails.
					return GetCellValue();

				case "value":
					return GetCellValue();

				case "name":
					// Data cells are named by row and column, for example "r3c2"; every other
					// scope by section and cell, for example "s0i5", so row-header cells, whose
					// section index may be -1, get names like "s-1i-1".
					var locationName = string.Equals(scope, ScopeData, StringComparison.OrdinalIgnoreCase)
						? $"r{rowIndex}c{columnIndex}"
						: $"s{sectionIndex}i{cellIndex}";

					var currentValue = GetCellValue();
					var valueString = currentValue?.ToString() ?? string.Empty;
					// Values longer than 80 characters are cut to 80 plus an ellipsis, so a
					// 100-character value yields 81 characters after the colon.
					if (valueString.Length > 80)
					{
						valueString = valueString.Substring(0, 80) + "…";
					}

					// An empty value falls back to the cell type name, for example
					// "r0c1:CheckBoxCell"; with no type name either, the name ends in a bare
					// colon.
					if (valueString.Length == 0)
					{
						var celltypeName = GetCellTypeName();
						if (!string.IsNullOrEmpty(celltypeName))
						{
							return $"{locationName}:{celltypeName}";
						}
					}
					return $"{locationName}:{valueString}";

				case "celltypename":
					return cellTypeName;

				case "celltypefullname":
					return cellTypeFullName;

				case "celltype":
					return NormalizeCellType(cellTypeName);

				case "edittype":
					return editTypeFullName;

				case "valuetype":
					return valueTypeFullName;

				case "isheader":
					// Scope is already normalized to lower case, so plain == comparisons are
					// enough here.
					return scope == ScopeColumnHeader;

				case "isfooter":
					return scope == ScopeColumnFooter;

				case "isrowheader":
					return scope == ScopeRowHeader;

				case "iscornerheader":
					return scope == ScopeCornerHeader;

				case "isdata":
					return scope == ScopeData;

				default:
					return null;
			}
		}

		/// <summary>
		/// Sets the attribute value.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="name">The attribute name.</param>
		/// <param name="value">The attribute value.</param>
		public override void SetAttributeValue(Element element, string name, object value)
		{
			// Text and value are sent with the attribute name appended after the cell's location
			// triple, for example {"data", 2, 1, "value", 42}. Unlike the getters, remote failures
			// here propagate to the caller.
			if (name.Equals("text", StringComparison.InvariantCultureIgnoreCase) || name.Equals("value", StringComparison.InvariantCultureIgnoreCase))
			{
				var args = BuildDataObject()
						.Append(name)
						.Append(value)
						.ToArray();

				var assemblyName = WinFormsCoreUtil.GetTaskResultOrThrow<string>(Wfe.Proxy.GetControlAssembly(Wfe.Handle));
				WinFormsCoreUtil.GetTaskResultOrThrow<object>(Wfe.Proxy.InvokeRemotely(
					Wfe.Handle,
					assemblyName,
					GcMultiRowTypeName,
					"SetCellValue",
					args,
					DefaultTimeout));
				return;
			}

			// Any value written to "selected" activates the cell; the value itself is ignored, so
			// it cannot deselect.
			if (name.Equals("selected", StringComparison.InvariantCultureIgnoreCase))
			{
				SelectCell();
			}
		}

		/// <summary>
		/// Invokes an action.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="name">The action name.</param>
		/// <param name="args">The arguments.</param>
		public override object InvokeAction(Element element, string name, object[] args)
		{
			if (name == "select")
			{
				// The cell is activated first, so the control-level toggle below applies to it.
				var selected = SelectCell();
				if (selected && IsCellCheckbox)
				{
					// In checkbox cells, select action modifies the ticking
					var currentValue = GetCellValue();
					if (currentValue is bool b)
					{
						// The toggle goes through the proxy's Select on the whole control handle,
						// and its result is not checked.
						this.Wfe.Proxy.Select(this.Wfe.Handle, null, !b);
					}
				}
				// The return value reports only whether activating the cell succeeded, not the
				// check-box toggle.
				return selected;
			}
			return null;
		}

		/// <summary>
		/// Gets the child lineage from a point.
		/// </summary>
		/// <param name="screenLocation">The screen location.</param>
		/// <param name="refineMode">The refine mode.</param>
		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
		{
			refineMode = FindRefineMode.SearchHierarchy;
			// A cell is a leaf, so hit-testing never goes below it.
			return null;
		}

		/// <summary>
		/// Gets the runtime token values.
		/// </summary>
		protected override object[] GetRuntimeTokenValues()
		{
			// Scope and all four indices are part of the token, so cells differing only in an
			// unused index still count as distinct.
			return new object[]
			{
				Wfe.Handle,
				"GcMultiRowCellItem",
				scope,
				rowIndex,
				columnIndex,
				sectionIndex,
				cellIndex,
			};
		}

		private static string NormalizeCellType(string cellTypeName)
		{
			if (string.IsNullOrEmpty(cellTypeName))
			{
				return string.Empty;
			}

			// Strip trailing "Cell"
			var normalized = cellTypeName;
			// The suffix test is case-sensitive, unlike the check-box test; "TextBoxCell" becomes
			// "textbox", while "textboxcell" stays unchanged.
			if (normalized.EndsWith("Cell", StringComparison.Ordinal))
			{
				normalized = normalized.Substring(0, normalized.Length - 4);
			}

			return normalized.ToLowerInvariant();
		}

		/// <summary>
		/// Builds the data object passed to remote methods.
		/// </summary>
		private object[] BuildDataObject()
		{
			switch (scope)
			{
				case ScopeData:
					return new object[] { ScopeData, rowIndex, columnIndex };

				case ScopeColumnHeader:
					return new object[] { ScopeColumnHeader, sectionIndex, cellIndex };

				case ScopeColumnFooter:
					return new object[] { ScopeColumnFooter, sectionIndex, cellIndex };

				case ScopeRowHeader:
					// Row headers are addressed by row with a fixed second index of 0, and the
					// corner header by section with 0; the remote side is expected to ignore or
					// accept that 0.
					return new object[] { ScopeRowHeader, rowIndex, 0 };

				case ScopeCornerHeader:
					return new object[] { ScopeCornerHeader, sectionIndex, 0 };

				// Unreachable while the scope is normalized in the constructor; kept matching the
				// data layout.
				default:
					return new object[] { ScopeData, rowIndex, columnIndex };
			}
		}

		private object GetCellValue()
		{
			try
			{
				var assemblyName = WinFormsCoreUtil.GetTaskResultOrThrow<string>(Wfe.Proxy.GetControlAssembly(Wfe.Handle));
				return WinFormsCoreUtil.GetTaskResultOrThrow<object>(Wfe.Proxy.InvokeRemotely(
					Wfe.Handle,
					assemblyName,
					GcMultiRowTypeName,
					"GetCellValue",
					BuildDataObject(),
					DefaultTimeout)) ?? string.Empty;
			}
			catch
			{
				return string.Empty;
			}
		}

		private Rectangle GetRectangle()
		{
			try
			{
				var assemblyName = WinFormsCoreUtil.GetTaskResultOrThrow<string>(Wfe.Proxy.GetControlAssembly(Wfe.Handle));
				var result = WinFormsCoreUtil.GetTaskResultOrThrow<object>(Wfe.Proxy.InvokeRemotely(
					Wfe.Handle,
					assemblyName,
					GcMultiRowTypeName,
					"GetCellScreenRectangle",
					BuildDataObject(),
					DefaultTimeout));

				if (result is Rectangle rt)
				{
					return rt;
				}

				// The remote side may return either a Rectangle or "x,y,width,height" text, for
				// example "10,20,80,18"; any other shape yields Rectangle.Empty.
				if (result is string s)
				{
					var parts = s.Split(',');
					if (parts.Length == 4
						&& int.TryParse(parts[0], out var x)
						&& int.TryParse(parts[1], out var y)
						&& int.TryParse(parts[2], out var w)
						&& int.TryParse(parts[3], out var h))
					{
						return new Rectangle(x, y, w, h);
					}
				}

				return Rectangle.Empty;
			}
			catch
			{
				return Rectangle.Empty;
			}
		}

		private bool SelectCell()
		{
			try
			{
				var assemblyName = WinFormsCoreUtil.GetTaskResultOrThrow<string>(Wfe.Proxy.GetControlAssembly(Wfe.Handle));
				var result = WinFormsCoreUtil.GetTaskResultOrThrow<object>(Wfe.Proxy.InvokeRemotely(
					Wfe.Handle,
					assemblyName,
					GcMultiRowTypeName,
					"SetActiveCell",
					BuildDataObject(),
					DefaultTimeout));
				// Only an explicit true counts as success; null, a non-bool or an exception all
				// give false.
				return result is bool b && b;
			}
			catch
			{
				return false;
			}
		}

		private string GetCellTypeName()
		{
			try
			{
				return !string.IsNullOrEmpty(cellTypeName) ? cellTypeName : string.Empty;
			}
			catch
			{
				return string.Empty;
			}
		}
	}
}
