/*
 * Represents one row of a Java table-like AWT container as an element, identified only by the
 * container and a row index. Geometry, selection and scrolling are all forwarded to the
 * container's Java object with that index. Validity follows the container's, and a row reports no
 * children, no focus and no capabilities beyond the Row role.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin {
	public class JavaRowFlavorElement : FlavorElement {
		readonly AwtFlavorElement container;
		readonly int rowIndex;

		internal JavaRowFlavorElement(AwtFlavorElement container, int rowIndex) : base("java") {
			this.container = container;
			this.rowIndex = rowIndex;
		}

		public override bool Valid {
			get {
				return container.Valid;
			}
		}

		public override Rectangle ElementRectangle {
			get {
				return GetRowRect();
			}
		}

		public override bool Enabled {
			get {
				return true;
			}
		}

		public override bool HasFocus {
			get {
				return false;
			}
		}

		public override bool IsClientRectangle {
			get {
				return false;
			}
		}

		/// <summary>
		/// A row counts as visible when its screen rectangle overlaps the part of the container
		/// that is not clipped.
		/// </summary>
		public override bool Visible {
			get {
				Rectangle containerClippedRectangle = Container.ClippedRectangle;
				Rectangle rowRectangle = GetRowRect();
				return rowRectangle.IntersectsWith(containerClippedRectangle);
			}
		}

		internal int RowIndex {
			get {
				return rowIndex;
			}
		}

		internal AwtFlavorElement Container {
			get {
				return container;
			}
		}

		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap) {
			role = Role.Row;
			capabilities = new string[] {};
			preferredCap = "row";
		}

		public override bool EnsureVisible() {
			try {
				// Column 0 is passed as the second argument. Any exception is reported as false
				// instead of being thrown.
				container.JavaObject.InvokeSpecial("ensurevisible", new object[] {rowIndex, 0});
			} catch (Exception) {
				return false;
			}
			return true;
		}

		public override object GetAttributeValue(Element element, string name) {
			switch (name) {
				case "index":
					return rowIndex;
				case "selected":
					// Returns null for any attribute other than index and selected.
					return (bool) container.JavaObject.InvokeMethod("isRowSelected", rowIndex)[0];
				default:
					return null;
			}
		}

		public override object InvokeAction(Element element, string name, object[] args) {
			switch (name) {
				case "select":
					AssertArgumentTypes(Array.Empty<Type>(), args);
					// An interval from rowIndex to rowIndex adds just this row to the selection.
					container.JavaObject.InvokeMethod("addRowSelectionInterval", rowIndex, rowIndex);
					return null;
				default:
					throw new NotSupportedException("The operation is not supported.");
			}
		}

		public override void SetAttributeValue(Element element, string name, object value) {
			switch (name) {
				case "selected":
					AssertArgumentType(typeof(bool), value);
					if ((bool) value) {
						container.JavaObject.InvokeMethod("addRowSelectionInterval", rowIndex, rowIndex);
					} else {
						container.JavaObject.InvokeMethod("removeRowSelectionInterval", rowIndex, rowIndex);
					}
					break;
				default:
					throw new NotSupportedException("The operation is not supported.");
			}
		}

		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode) {
			refineMode = default(FindRefineMode);
			return new LinkedList<FlavorElement>();
		}

		public override void Focus() {
		}

		protected override object[] GetRuntimeTokenValues() {
			// The row index is the only thing that tells rows of the same container apart.
			return new object[] {"javarow", rowIndex};
		}

		Rectangle GetRowRect() {
			// The container reports the row rectangle relative to itself; offsetting by its
			// location gives screen coordinates. For example, a rowrect of (0, 20, 100, 18) in a
			// container at (300, 200) yields (300, 220, 100, 18).
			object[] rect = container.JavaObject.InvokeGetItemProperty("rowrect", new object[] {rowIndex});
			var rowRect = new Rectangle((int) rect[0], (int) rect[1], (int) rect[2], (int) rect[3]);
			rowRect.Offset(container.ElementRectangle.Location);
			return rowRect;
		}
	}
}
