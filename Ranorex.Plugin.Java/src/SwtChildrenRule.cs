/*
 * Supplies the child elements of an SWT element during a search. For a plain SWT widget it first
 * adds embedded entry points, scrollbars and child controls, then adds one element per item,
 * chosen by the widget's mapped class: tab, expand, list, toolbar, tree, table or NatTable. Tree
 * items, table rows, NatTable rows, draw2d figures and scrollbars add their own next level: cells,
 * subitems, figure children or two buttons. Browser and embedded composites are handed over to
 * native windows found by window class. Every result goes into the shared search state through
 * AddElement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Core.WinApi;

namespace Ranorex.Plugin
{
	/// <summary>
	/// recognizes a Java window and finds components in SWT GUIs
	/// </summary>
	class SwtChildrenRule
	{
		/// <summary>
		/// adds all SWT elements that are shown on the screen in this level
		/// hierarchically between the mapped Java window and all children
		/// that are mapped with their Java class names itself
		/// </summary>
		/// <param name="state">current search state</param>
		internal static void AddSwtElements(GlueRuleExecutionState state)
		{
			// The type tests below are independent ifs; each one that matches the source element
			// adds its children, and a source matching none adds nothing.
			var swt = state.SourceFlavorElement as SwtFlavorElement;
			if (swt != null)
			{
				// Child controls and scrollbars are added before the item elements of the same
				// widget.
				AddSwtChildComponents(state, swt);
				if (swt.mappedClazz == "org.eclipse.swt.widgets.TabFolder")
				{
					var count = swt.jow.Invoke<int>("getItemCount");
					for (int i = 0; i < count; i++)
					{
						var item = swt.jow.Invoke<JavaObjectWrapper>("getItem", i);
						state.AddElement(new SwtTabItemFlavorElement(item, new string[] { "org.eclipse.swt.widgets.TabItem" }, swt, swt.RootContainerFlavorElement, i));
					}
				}
				else if (swt.mappedClazz == "org.eclipse.swt.custom.CTabFolder")
				{
					var count = swt.jow.Invoke<int>("getItemCount");
					for (int i = 0; i < count; i++)
					{
						var item = swt.jow.Invoke<JavaObjectWrapper>("getItem", i);
						state.AddElement(new SwtTabItemFlavorElement(item, new string[] { "org.eclipse.swt.custom.CTabItem" }, swt, swt.RootContainerFlavorElement, i));
					}
				}
				else if (swt.mappedClazz == "org.eclipse.swt.widgets.ExpandBar")
				{
					var count = swt.jow.Invoke<int>("getItemCount");
					for (int i = 0; i < count; i++)
					{
						var item = swt.jow.Invoke<JavaObjectWrapper>("getItem", i);
						state.AddElement(new SwtExpandItemFlavorElement(item, new string[] { "org.eclipse.swt.widgets.ExpandItem" }, swt, swt.RootContainerFlavorElement, i));
					}
				}
				else if (swt.mappedClazz == "org.eclipse.swt.widgets.List")
				{
					var count = swt.jow.Invoke<int>("getItemCount");
					for (int i = 0; i < count; i++)
					{
						// List entries have no Java item object, so each element gets the list
						// wrapper plus its index.
						state.AddElement(new SwtListItemFlavorElement(swt.jow, swt, i));
					}
				}
				else if (swt.mappedClazz == "org.eclipse.swt.widgets.ToolBar")
				{
					var count = swt.jow.Invoke<int>("getItemCount");
					for (int i = 0; i < count; i++)
					{
						var item = swt.jow.Invoke<JavaObjectWrapper>("getItem", i);
						state.AddElement(new SwtToolItemFlavorElement(item, new string[] { "org.eclipse.swt.widgets.ToolItem" }, swt, swt.RootContainerFlavorElement, i));
					}
				}
				else if (swt.mappedClazz == "org.eclipse.swt.widgets.Tree")
				{
					// order of columns is not according to index see HtmlWitTailTree 
					int colCount = swt.jow.Invoke<int>("getColumnCount");
					// colOrder maps display position to column index, and header i is built for
					// colOrder[i]. For example, order [2,0,1] adds headers for columns 2, 0 and 1
					// in that order. The array must hold at least colCount entries.
					int[] colOrder = swt.jow.Invoke<JavaObjectWrapper>("getColumnOrder").GetArrayItems<int>();
					for (int i = 0; i < colCount; i++)
						state.AddElement(new SwtTreeHeaderCellFlavorElement(swt.jow, swt, colOrder[i]));

					var count = swt.jow.Invoke<int>("getItemCount");
					for (int i = 0; i < count; i++)
					{
						var item = swt.jow.Invoke<JavaObjectWrapper>("getItem", i);
						// Each item gets the tree both as its container and as its tree parent.
						// Nested items (see below) keep that same tree parent while their
						// container changes.
						state.AddElement(new SwtTreeItemFlavorElement(item, new string[] { "org.eclipse.swt.widgets.TreeItem" }, swt, swt.RootContainerFlavorElement, swt, i));
					}
				}
				else if (swt.mappedClazz == "org.eclipse.swt.widgets.Table")
				{
					// order of columns is not according to index see HtmlWitTailTable 
					int colCount = swt.jow.Invoke<int>("getColumnCount");
					int[] colOrder = swt.jow.Invoke<JavaObjectWrapper>("getColumnOrder").GetArrayItems<int>();
					for (int i = 0; i < colCount; i++)
						state.AddElement(new SwtTreeHeaderCellFlavorElement(swt.jow, swt, colOrder[i]));

					var count = swt.jow.Invoke<int>("getItemCount");
					for (int i = 0; i < count; i++)
					{
						var item = swt.jow.Invoke<JavaObjectWrapper>("getItem", i);
						state.AddElement(new SwtTableRowFlavorElement(item, new string[] { "org.eclipse.swt.widgets.TableItem" }, swt, swt.RootContainerFlavorElement, swt, i));
					}
				}
				else if (swt.mappedClazz == "org.eclipse.nebula.widgets.nattable.NatTable")
				{
					var count = swt.jow.Invoke<int>("getRowCount");
					for (int i = 0; i < count; i++)
					{
						// NatTable rows have no item object and are built from the row index
						// alone.
						state.AddElement(new SwtNatTableRowFlavorElement(swt.RootContainerFlavorElement, swt, i));
					}
				}
			}
			var sfe = state.SourceFlavorElement as SwtTreeItemFlavorElement;
			if (sfe != null)
			{
				// Cells are counted from the owning tree's columns, not from the item, so a tree
				// with no columns gives items no cells.
				int colCount = sfe.TreeParent.jow.Invoke<int>("getColumnCount");
				for (int i = 0; i < colCount; i++)
					state.AddElement(new SwtTreeCellFlavorElement(sfe.jow, new string[] { "org.eclipse.swt.widgets.TreeItem" }, sfe, sfe.RootContainerFlavorElement, sfe.TreeParent, i));

				var count = sfe.jow.Invoke<int>("getItemCount");
				for (int i = 0; i < count; i++)
				{
					var item = sfe.jow.Invoke<JavaObjectWrapper>("getItem", i);
					// Subitems use this item as their container and the same tree parent. Their
					// own children are added when they become the source element.
					state.AddElement(new SwtTreeItemFlavorElement(item, new string[] { "org.eclipse.swt.widgets.TreeItem" }, sfe, sfe.RootContainerFlavorElement, sfe.TreeParent, i));
				}
			}
			var sfr = state.SourceFlavorElement as SwtTableRowFlavorElement;
			if (sfr != null)
			{
				int colCount = sfr.TableParent.jow.Invoke<int>("getColumnCount");
				// Math.Max guarantees at least one cell: a table with colCount 0 still gets one
				// cell at index 0.
				for (int i = 0; i < Math.Max(colCount, 1); i++)
					state.AddElement(new SwtTableCellFlavorElement(sfr.jow, new string[] { "org.eclipse.swt.widgets.TableItem" }, sfr, sfr.RootContainerFlavorElement, sfr.TableParent, i));
			}
			var sfr1 = state.SourceFlavorElement as SwtNatTableRowFlavorElement;
			if (sfr1 != null)
			{
				int colCount = sfr1.TableParent.jow.Invoke<int>("getColumnCount");
				for (int i = 0; i < colCount; i++)
					state.AddElement(new SwtNatTableCellFlavorElement(sfr1, sfr1.TableParent, sfr1.RowIndex, i));
			}
			var fige = state.SourceFlavorElement as SwtFigureFlavorElement;
			if (fige != null)
			{
				AddFigureChildren(state, fige);
			}
			var sebt = state.SourceFlavorElement as SwtScrollBarFlavorElement;
			if (sebt != null)
			{
				// A scrollbar always gets exactly two button elements, with indices 0 and 1.
				state.AddElement(new SwtScrollBarButtonFlavorElement(sebt, 0));
				state.AddElement(new SwtScrollBarButtonFlavorElement(sebt, 1));
			}
		}

		static private void AddSwtChildComponents(GlueRuleExecutionState state, SwtFlavorElement jfe)
		{
			// Browser, embedded composite and figure canvas return early, so neither scrollbars
			// nor SWT child controls are added for them. CTabFolder falls through after its
			// buttons are added.
			if (jfe.MappedClazz == "org.eclipse.swt.browser.Browser")
			{
				AddDomEntryPoint(state, jfe);
				return;
			}
			else if (jfe.MappedClazz == "org.eclipse.swt.widgets.Composite" && ((jfe.GetWidgetStyle() & 0x01000000 /* SWT.EMBEDDED */) > 0))
			{
				AddAwtEntryPoint(state, jfe);
				return;
			}
			else if (jfe.MappedClazz == "org.eclipse.draw2d.FigureCanvas")
			{
				AddFigureCanvasRoot(state, jfe);
				return;
			}
			else if (jfe.MappedClazz == "org.eclipse.swt.custom.CTabFolder")
			{
				AddMsaaButtons(state, jfe);
			}
			// Scrollbars are looked up only for Scrollable widgets. The vertical bar is added
			// before the horizontal one, and a null bar is skipped.
			if (jfe.clazzes.Contains("org.eclipse.swt.widgets.Scrollable")) // else widget has no scrollbars
			{
				JavaObjectWrapper horzBar = jfe.jow.Invoke<JavaObjectWrapper>("getHorizontalBar");
				JavaObjectWrapper vertBar = jfe.jow.Invoke<JavaObjectWrapper>("getVerticalBar");
				if (vertBar != null)
				{
					state.AddElement(new SwtScrollBarFlavorElement(vertBar, new string[] { vertBar.GetClassName() }, jfe));
				}
				if (horzBar != null)
				{
					state.AddElement(new SwtScrollBarFlavorElement(horzBar, new string[] { horzBar.GetClassName() }, jfe));
				}
			}
			// Each child control gets a running index in the order returned by InvokeGetChildren.
			List<JavaObjectWrapper> childs = jfe.JavaObject.InvokeGetChildren();
			int idx = 0;
			foreach (JavaObjectWrapper child in childs)
			{
				SwtFlavorElement childf = new SwtFlavorElement(child, jfe, jfe.RootContainerFlavorElement, idx++);
				state.AddElement(childf);
			}
		}

		private static void AddFigureCanvasRoot(GlueRuleExecutionState state, SwtFlavorElement jfe)
		{
			// The viewport becomes a figure with no parent node, which ends the ancestor walk in
			// offset calculations. The viewport element itself is not added; only its children
			// are.
			JavaObjectWrapper viewPort = jfe.jow.Invoke<JavaObjectWrapper>("getViewport");
			if (viewPort != null)
			{
				AddFigureChildren(state, new SwtFigureFlavorElement(jfe, null, viewPort));
			}
		}

		private static void AddFigureChildren(GlueRuleExecutionState state, SwtFigureFlavorElement fige)
		{
			// getChildren yields an array wrapper, or null, in which case nothing is added. Each
			// child gets fige as its parent node, so offsets chain through every level.
			JavaObjectWrapper fieFigure = fige.jow.Invoke<JavaObjectWrapper>("getChildren");
			if (fieFigure != null)
			{
				foreach (var fi in fieFigure.GetArrayItems<JavaObjectWrapper>())
				{
					SwtFigureFlavorElement childf = new SwtFigureFlavorElement(fige.Canvas, fige, fi);
					state.AddElement(childf);
				}
			}
		}

		/// <summary>
		/// for toolbar buttons of CTabFolder
		/// </summary>
		static private void AddMsaaButtons(GlueRuleExecutionState state, SwtFlavorElement sfe)
		{
			// Uses the native window's MSAA client object and adds only those of its children
			// whose role is push button; if no object is returned, nothing is added.
			var direct = Msaa.AccessibleObjectFromWindow(sfe.NativePeer.Handle, Msaa.ObjectId.Client) as Accessibility.IAccessible;
			if (direct != null)
			{
				var mfe = new MsaaFlavorElement(direct, Msaa.ChildIdSelf, new BucketInfo(state.Bucket), sfe.NativePeer);
				foreach (MsaaFlavorElement child in mfe.Children)
					if (child.AccessibleRole == AccessibleRole.PushButton)
						state.AddElement(child);
			}
		}

		private static void AddDomEntryPoint(GlueRuleExecutionState state, SwtFlavorElement jfe)
		{
			// If no descendant window has the class, nothing is added.
			IntPtr internetExpServer = FindChildByClass(jfe, "Internet Explorer_Server");
			if (internetExpServer != IntPtr.Zero)
			{
				state.AddElement(new Win32FlavorElement(internetExpServer));
			}
		}

		private static void AddAwtEntryPoint(GlueRuleExecutionState state, SwtFlavorElement jfe)
		{
			// If no descendant window has the class, nothing is added.
			IntPtr sunAwtFrame = FindChildByClass(jfe, "SunAwtFrame");
			if (sunAwtFrame != IntPtr.Zero)
			{
				state.AddElement(new Win32FlavorElement(sunAwtFrame));
			}
		}

		private static IntPtr FindChildByClass(SwtFlavorElement jfe, string clsName)
		{
			IntPtr targetHandle = IntPtr.Zero;
			// The callback always returns true, so enumeration covers every descendant and the
			// last match wins. IntPtr.Zero is returned when there is no match.
			Win32.EnumChildWindows(jfe.NativeHandle, (IntPtr h, object s) =>
			{
				if (Win32.GetClassName(h) == clsName)
				{
					targetHandle = h;
				}
				return true;
			}
			, null);
			return targetHandle;
		}
	}
}
