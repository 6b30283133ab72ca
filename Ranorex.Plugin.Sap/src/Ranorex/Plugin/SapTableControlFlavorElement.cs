/*
 * Extends the generic SAP component element with table attributes: row count, visible row count
 * and top row. It also adds a "toprow" action that scrolls the table's vertical scrollbar. After a
 * scroll, the table is looked up again by its id through the owning SAP window. The result is
 * stored both here and in the base's sapComp, so later reads use the refreshed object.
 */
using System;
using System.Collections.Generic;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	using Interop = global::Interop.SAPFEWSELib;

	/// <summary>
	/// Flavor element for Sap Table controls
	/// </summary>
	public class SapTableControlFlavorElement : SapFlavorElement
	{
		private Interop.GuiTableControl table;
		private bool tableControlValid;

		internal SapTableControlFlavorElement(Interop.GuiVComponent sapComp, FlavorElement containerFlavorElement)
			: base(sapComp, containerFlavorElement)
		{
			// The "as" cast leaves table null when the component is not a GuiTableControl. The
			// members below use table without a null check, so callers are expected to pass a
			// table control.
			table = sapComp as Interop.GuiTableControl;
			tableControlValid = true;
		}

		public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes, out IList<ActionDescriptor> actions)
		{
			base.GetDynamicDescriptors(out attributes, out actions);
			actions.Add(new ActionDescriptor("TopRow", "Set current top row", null, new ActionDescriptor.Argument[] { new ActionDescriptor.Argument("toprow", typeof(int), "Top row") }));
			attributes.Add(new AttributeDescriptor("Rowcount", "Number of rows in table", typeof(int), 0, true));
			attributes.Add(new AttributeDescriptor("VisibleRowcount", "Visible number of rows in table", typeof(int), 0, true));
			attributes.Add(new AttributeDescriptor("Toprow", "Index of first row in table", typeof(int), 0, true));
		}

		public override object GetAttributeValue(Element element, string name)
		{
			if (name == "rowcount") { return table.RowCount; }
			if (name == "visiblerowcount") { return table.VisibleRowCount; }
			if (name == "toprow") { return table.VerticalScrollbar.Position; }
			return base.GetAttributeValue(element, name);
		}

		public override object InvokeAction(Element element, string name, object[] args)
		{
			if (name == "toprow") {
				if (args.Length == 1)
				{
					if (args[0] is int)
					{
						int newRow = (int)args[0];
						// Out-of-range rows are ignored, and null is still returned. For example,
						// with RowCount 50, values 0 to 49 scroll the table, while -1 or 50 change
						// nothing.
						if (newRow >= 0 && newRow < table.RowCount)
						{
							string tableId = table.Id;
							table.VerticalScrollbar.Position = newRow;
							// The id is captured before scrolling so the table can be found again
							// afterwards. If the top-level ancestor is not a SAP window element,
							// RereadFromParent returns null, and both table and sapComp become
							// null.
							table = RereadFromParent(element.TopLevelAncestor, tableId);
							sapComp = table as Interop.GuiVComponent;
						}
					}
				}
				return null;
			}
			return base.InvokeAction(element, name, args);
		}

		public override bool Valid
		{
			// Only the constructor sets this flag, so Valid is always true here.
			get { return tableControlValid; }
		}

		protected internal override bool DontCache
		{
			get { return true; }
		}

		private Interop.GuiTableControl RereadFromParent(Element parent, string id)
		{
			SapWindowFlavorElement wnd = parent.FlavorElement as SapWindowFlavorElement;
			if (wnd != null)
			{
				return ((Interop.ISapWindowTarget)wnd.SapWnd).FindById(id, Type.Missing) as Interop.GuiTableControl;
			}
			return null;
		}
	}
}
