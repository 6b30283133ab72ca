/*
 * Exposes one item of an SWT tab container as a Ranorex element with role TabPage and no children.
 * Item data comes from calls on jow, while selection goes through the container's wrapper using
 * the item's stored index. Bounds, visibility, validity, focus and EnsureVisible catch Java-side
 * failures and fall back to an empty rectangle, false, or no action. Attribute reads and actions
 * do not catch.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Flavor element for SWT Items
	/// </summary>
	public class SwtTabItemFlavorElement : JavaBaseFlavorElement
	{
		private readonly int index;
		
		/// <summary>
		/// index is the item's position in the container: setSelection receives it, and the
		/// selected attribute compares it with getSelectionIndex, so it must match the container's
		/// current order.
		/// </summary>
		internal SwtTabItemFlavorElement(JavaObjectWrapper jow, string[] clazzes, FlavorElement containerFlavorElement, FlavorElement rootContainerFlavorElement, int index)
			: base(jow.WithLineage(clazzes), containerFlavorElement, rootContainerFlavorElement)
		{
			this.index=index;
		}
		
		public override Rectangle ElementRectangle {
			get {
				try {					
					return CalcItemRect();
				} catch (Exception) {
					return Rectangle.Empty;
				}
			}
		}
		
		public override bool IsClientRectangle { get { return true; } }

		public override bool Enabled { get { return true; } }
		
		public override bool HasFocus { get { return false; } }
		
		public override bool Valid {
			get {
				try {
					return (bool)jow.InvokeGetSpecialProperty("valid")[0];
				} catch (Exception) {
					return false;
				}
			}
		}

		/// <summary>
		/// An item counts as visible when its getBounds rectangle is non-empty; a failed call also
		/// yields false.
		/// </summary>
		public override bool Visible {
			get {
				try {
					Rectangle rect=CalcItemRect();
					return !rect.IsEmpty;
				} catch (Exception) {
					return false;
				}
			}
		}
		
		public override bool ForceGeometricSearchAll { get { return false; } }

		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			role=Role.TabPage;
			capabilities=new string[]{"javaelement", "javaitem"};
			preferredCap=null;
		}
		
		public override bool EnsureVisible()
		{
			try {
				SwtFlavorElement swtContainer=containerFlavorElement as SwtFlavorElement;
				// A CTabFolder container scrolls to the item with showItem; any other container is
				// made to select the tab, which also changes the current selection.
				if (swtContainer!=null && swtContainer.MappedClazz.Contains("CTabFolder")) {				
					((SwtFlavorElement)containerFlavorElement).jow.InvokeMethod("showItem", jow);
				} else {
					SelectTabByIndex();
				}
				return true; // the method does not fail in case the item is already visible
			} catch (Exception) {
				return false;
			}
		}
		
		public override void Focus()
		{
			try {
				jow.InvokeSpecial("focus");
			} catch (Exception) {}
		}

		public override object GetAttributeValue(Element element, string name)
		{
			if (name=="title") {
				return jow.Invoke<string>("getText");
			} else if (name=="index") {
				return index;
			} else if (name=="selected") {
				// Requires the container to be a SwtFlavorElement, and is true only when its
				// selection index equals this item's index.
				return ((SwtFlavorElement)containerFlavorElement).jow.Invoke<int>("getSelectionIndex")==index;
			} else if (name=="image") {
				return null;
			}
			
			if (element.HasCapability("javaitem")) {
				if (name=="expanded") {
					return false;
				} else if (name=="itemid") {
					return jow.InvokeGetStringProperty("itemid");
				}
			}
			
			if (element.HasCapability("javaelement")) {
				if (name=="name") {
					string name2=jow.InvokeGetStringProperty("name");
					if(name2!=null) return name2;
				}
			}
			
			return base.GetAttributeValue(element, name);
		}

		public override object InvokeAction(Element element, string name, object[] args)
		{
			if (name=="select") {
				SelectTabByIndex();
				return null;
			} else {
				return base.InvokeAction(element, name, args);
			}
		}

		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
		{
			refineMode=FindRefineMode.SearchAll;
			return new LinkedList<FlavorElement>(); // no children!
		}

		private Rectangle CalcItemRect()
		{
			return SwtUtil.ParseRect(jow.Invoke<JavaObjectWrapper>("getBounds").ToString());
		}

		private void SelectTabByIndex()
		{
			((SwtFlavorElement)containerFlavorElement).jow.InvokeMethod("setSelection", index);
		}
	}
}
