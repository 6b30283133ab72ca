/*
 * Exposes one column of an SWT table item as a Ranorex Cell with no children. jow is the item, and
 * column-specific calls such as getText and getBounds pass colIndex. The row element given as
 * container supplies the row index, while tableParent supplies selection, showItem and the screen
 * origin. Rectangle, visibility, validity, enabled state and EnsureVisible catch Java-side
 * failures and fall back to fixed values.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Flavor element for SWT TableItems
	/// </summary>
	public class SwtTableCellFlavorElement : JavaBaseFlavorElement
	{
		private readonly int colIndex;
		private readonly SwtFlavorElement tableParent;
		
		/// <summary>
		/// treeParent is stored as tableParent. The selected attribute and the select action
		/// dereference it without a catch, so it must not be null.
		/// </summary>
		internal SwtTableCellFlavorElement(JavaObjectWrapper jow, string[] clazzes, FlavorElement containerFlavorElement, FlavorElement rootContainerFlavorElement, SwtFlavorElement treeParent, int colIndex)
			: base(jow.WithLineage(clazzes), containerFlavorElement, rootContainerFlavorElement)
		{
			this.colIndex=colIndex;
			this.tableParent=treeParent;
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
		
		public override bool IsClientRectangle { get { return false; } }

		/// <summary>
		/// Reports the inverse of getGrayed, and falls back to true when the call fails.
		/// </summary>
		public override bool Enabled {
			get {
				try {
					return !jow.Invoke<bool>("getGrayed");
				} catch (Exception) {
					return true;
				}
			}
		}
		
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
		
		internal SwtFlavorElement TableParent {
			get { return tableParent; }
		}

		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			role=Role.Cell;
			capabilities=new string[]{"javaelement"};
			preferredCap=null;
		}

		public override bool EnsureVisible()
		{
			try {
				tableParent.jow.InvokeVoid("showItem", jow);
				return true; // the method does not fail in case the item is already visible
			} catch (Exception) {
				return false;
			}
		}
		
		public override void Focus()
		{}

		public override object GetAttributeValue(Element element, string name)
		{
			if (name=="text") {
				return jow.Invoke<string>("getText", colIndex);
			} else if (name=="rowindex") {
				// Requires the container to be a SwtTableRowFlavorElement.
				return ((SwtTableRowFlavorElement)containerFlavorElement).RowIndex;
			} else if (name=="columnindex") {
				return colIndex;
			} else if (name=="isheader") {
				return false;
			} else if (name=="selected") {
				// True when the item is in the table's getSelection array. colIndex plays no part,
				// so every cell built on that item gives the same answer.
				return new List<JavaObjectWrapper>(tableParent.jow.Invoke<JavaObjectWrapper>("getSelection").GetArrayItems<JavaObjectWrapper>()).Contains(jow);
			} else if (name=="image") {
				return null;
			}
			
			if (element.HasCapability("javaelement")) {
				if (name=="name") {
					string name2=jow.InvokeGetStringProperty("name");
					if(name2!=null) return name2;
				}
			}
			
			return base.GetAttributeValue(element, name);
		}

		public override void SetAttributeValue(Element element, string name, object value)
		{
			base.SetAttributeValue(element, name, value);
		}

		public override object InvokeAction(Element element, string name, object[] args)
		{
			if (name=="select") {
				tableParent.jow.Invoke<object>("setSelection", jow);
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

		protected override object[] GetRuntimeTokenValues()
		{			
			// The column index is added to the item's object id because cells built on the same
			// item share that id.
			return new object[]{"cell", jow.ObjectId, colIndex};
		}

		private Rectangle CalcItemRect()
		{
			// getBounds is relative to the table, so the result is shifted by the table's client
			// screen origin. Bounds (10, 20, 50, 18) with the client at (100, 200) become (110,
			// 220, 50, 18).
			Rectangle rect=SwtUtil.ParseRect(jow.Invoke<JavaObjectWrapper>("getBounds", colIndex).ToString());
			rect.Offset(tableParent.ClientScreenRectangle.Location);
			return rect;
		}
	}
}
