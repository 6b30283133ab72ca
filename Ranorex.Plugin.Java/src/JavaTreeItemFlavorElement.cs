/*
 * Represents one node of a Java tree inside an AWT container, located by a path of child indices
 * from the root. Rectangle, visibility, text, selection and expansion are read and written through
 * item-property calls on the container with that path. Attributes and actions not handled here
 * fall through to the item's own Java object, which is fetched lazily and cached.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin {
	public class JavaTreeItemFlavorElement : FlavorElement {
		readonly AwtFlavorElement container;
		/// <summary>
		/// Child positions from the tree root down to this item; the separate index field is not
		/// part of it.
		/// </summary>
		readonly List<int> treePath;
		readonly int index;
		JavaObjectWrapper _jow;

		internal JavaTreeItemFlavorElement(AwtFlavorElement container, List<int> treePath, int index) : base("java") {
			this.container = container;
			this.treePath = treePath;
			this.index = index;
		}

		public override bool Valid {
			get {
				return container.Valid;
			}
		}

		public override Rectangle ElementRectangle {
			get {
				object[] rect = container.JavaObject.InvokeGetItemProperty("rect", getTreePathObjs());
				var treeItemRect = new Rectangle((int) rect[0], (int) rect[1], (int) rect[2], (int) rect[3]);
				treeItemRect.Offset(container.ElementRectangle.Location);
				return treeItemRect;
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

		public override bool Visible {
			get {
				return (bool) container.JavaObject.InvokeGetItemProperty("visible", getTreePathObjs())[0];
			}
		}

		internal AwtFlavorElement Container {
			get {
				return container;
			}
		}

		internal List<int> ItemPath {
			get {
				return treePath;
			}
		}

		JavaObjectWrapper Jow {
			get {
				if (_jow == null) {
					// The result is cached only when it is non-null, so a missing object is
					// requested again on every access.
					_jow = container.JavaObject.InvokeGetItemProperty("object", getTreePathObjs())[0] as JavaObjectWrapper;
				}
				return _jow;
			}
		}

		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap) {
			role = Role.TreeItem;
			capabilities = new string[] {};
			preferredCap = "treeitem";
		}

		public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes, out IList<ActionDescriptor> actions) {
			base.GetDynamicDescriptors(out attributes, out actions);
			if (Jow != null) {
				Jow.GetDynamicAttributesAndActions(attributes, actions, true);
			}
		}

		public override bool EnsureVisible() {
			try {
				// Setter calls pass the List itself, while getter calls pass the boxed array from
				// getTreePathObjs.
				container.JavaObject.InvokeSetItemSpecialProperty("makevisible", true, treePath);
			} catch (Exception) {
				return false;
			}
			return true;
		}

		public override object GetAttributeValue(Element element, string name) {
			switch (name) {
				case "text":
					return container.JavaObject.InvokeGetItemProperty("text", getTreePathObjs())[0];
				case "index":
					return index;
				case "selected":
					return container.JavaObject.InvokeGetItemProperty("selected", getTreePathObjs())[0];
				case "expanded":
					return container.JavaObject.InvokeGetItemProperty("expanded", getTreePathObjs())[0];
				case "checked":
					// No checkbox state is read here: checked is always false and image is always
					// null.
					return false;
				case "image":
					return null;
				case "javaobject":
					return Jow;
				default:
					// Any other name is resolved on the item's Java object, or yields null when
					// there is none.
					if (Jow != null) {
						return Jow.GetPropertyCascaded(name);
					}
					return null;
			}
		}

		public override object InvokeAction(Element element, string name, object[] args) {
			switch (name) {
				case "select":
					AssertArgumentTypes(Array.Empty<Type>(), args);
					container.JavaObject.InvokeSetItemSpecialProperty("selected", true, treePath);
					return null;
				default:
					// Other actions are invoked as methods on the item's Java object. Without one,
					// NotSupportedException is thrown, and SetAttributeValue does the same.
					if (Jow != null) {
						return Jow.Invoke(name, args);
					}
					throw new NotSupportedException();
			}
		}

		public override void SetAttributeValue(Element element, string name, object value) {
			switch (name) {
				case "selected":
					AssertArgumentType(typeof(bool), value);
					var select = (bool) value;
					container.JavaObject.InvokeSetItemSpecialProperty("selected", select, treePath);
					break;
				case "expanded":
					AssertArgumentType(typeof(bool), value);
					var expand = (bool) value;
					container.JavaObject.InvokeSetItemSpecialProperty("expanded", expand, treePath);
					break;
				default:
					if (Jow != null) {
						Jow.SetPropertyCascaded(name, value);
						break;
					}
					throw new NotSupportedException();
			}
		}

		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode) {
			refineMode = FindRefineMode.None;
			return new LinkedList<FlavorElement>();
		}

		public override void Focus() {
		}

		protected override object[] GetRuntimeTokenValues() {
			// The token is "treeitem" followed by each path index. For example, path [0, 2] gives
			// {"treeitem", 0, 2}.
			var tokenValues = new List<object> {"treeitem"};
			tokenValues.AddRange(getTreePathObjs());
			return tokenValues.ToArray();
		}

		/// <summary>
		/// Boxes the path indices into an object array, the form the item-property calls take.
		/// </summary>
		object[] getTreePathObjs() {
			var result = new object[treePath.Count];
			for (int i = 0; i < result.Length; i++) {
				result[i] = treePath[i];
			}
			return result;
		}
	}
}
