/*
 * Expands one source flavor element into its child flavor elements during glue rule execution. The
 * choice depends on the runtime type of state.SourceFlavorElement and, for AWT components, on the
 * mapped Java class name. AddAwtElements is the entry point: it first adds ordinary component
 * children through AddAwtChildComponents, then synthetic children such as list items, tabs, tree
 * items, table rows, columns, cells and header cells. Their counts are read by reflective calls on
 * the wrapped Java object. Oracle drawn panels go through AddDrawnElements, and editor panes and
 * their HTML elements go through AddJavaHtmlChildren; results are handed to state.AddElement.
 */
using System;
using System.Collections.Generic;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>Awt children rule.</summary>
	internal class AwtChildrenRule
	{
		/// <summary>Adds awt elements.</summary>
		internal static void AddAwtElements(GlueRuleExecutionState state)
		{
			// Each as-cast yields null unless the source element has that type, and every block
			// below whose variable is non-null runs independently of the others.
			var jfe = state.SourceFlavorElement as AwtFlavorElement;
			var drawnNode = state.SourceFlavorElement as OraDrawnFlavorElement;
			var jtie = state.SourceFlavorElement as JavaTreeItemFlavorElement;
			var orajtie = state.SourceFlavorElement as OraTreeItemFlavorElement;
			var jre = state.SourceFlavorElement as JavaRowFlavorElement;
			var jce = state.SourceFlavorElement as JavaColumnFlavorElement;
			var jwfe = state.SourceFlavorElement as AwtWebFlavorElement;

			if(jfe != null)
			{
				// The count is the first entry of the array returned by InvokeMethod; one list
				// item per index 0 to count-1 is added, ahead of the component children.
				if(jfe.MappedClazz == "oracle.ewt.lwAWT.LWDataSourceList")
				{
					int itemcount = (int)jfe.JavaObject.InvokeMethod("getItemCount")[0];
					for(int i=0;i<itemcount;i++)
					{
						state.AddElement(new OraListItemFlavorElement(jfe, i));
					}
				}

				// Component children are added before the class-specific synthetic children below,
				// so they come first in the order of added elements.
				AddAwtChildComponents(state,jfe);

				if(jfe.MappedClazz=="javax.swing.JTabbedPane")
				{
					int tabcount = (int)jfe.JavaObject.InvokeGetProperty("getTabCount");
					for(int i=0;i<tabcount;i++)
					{
						state.AddElement(new JavaTabFlavorElement(jfe,i));
					}
				}

				// Each tab wraps the item fetched by its own index; for example, three items give
				// tabs 0, 1 and 2 holding getItem(0), getItem(1) and getItem(2).
				if(jfe.MappedClazz == "oracle.ewt.tabBar.TabBar")
				{
					int tabcount = (int)jfe.JavaObject.InvokeGetProperty("getItemCount");
					for(int i=0;i<tabcount;i++)
					{
						var p = (JavaObjectWrapper)jfe.JavaObject.InvokeMethod("getItem",i)[0];
						state.AddElement(new JavaOraTabFlavorElement(jfe, p, i));
					}
				}

				// A wrapper item is exposed as the component it wraps, keeping the toolbar index i
				// and a lineage made of that component's class name. A wrapper whose component is
				// null adds nothing, and any other item becomes a toolbar item carrying its class
				// name.
				if(jfe.MappedClazz == "oracle.ewt.toolBar.ToolBar")
				{
					var itemCount = (int)jfe.JavaObject.InvokeGetProperty("getItemCount");
					for(int i=0;i<itemCount;i++)
					{
						var comp = (JavaObjectWrapper)jfe.JavaObject.InvokeMethod("getItem",i)[0];
						var compClazz = comp.GetClassName();

						if(compClazz == "oracle.ewt.toolBar.ToolBarComponentWrapper")
						{
							var jobj = comp.InvokeGetProperty("getComponent") as JavaObjectWrapper;
							if(jobj != null)
							{
								state.AddElement(new AwtFlavorElement(
									jobj.WithLineage(new[] { jobj.GetClassName() }),
									jfe, jfe.RootContainerFlavorElement, i));
							}
						}
						else
						{
							state.AddElement(new OraToolbarItemFlavorElement(jfe, compClazz, comp));
						}
					}
				}

				// JList reads its count through a special property, while java.awt.List below uses
				// getItemCount; both produce indexed list items.
				if(jfe.MappedClazz=="javax.swing.JList")
				{
					int listitemcount = (int)jfe.JavaObject.InvokeGetSpecialProperty("listitemcount")[0];
					for(int i=0;i<listitemcount;i++)
					{
						state.AddElement(new JavaListItemFlavorElement(jfe,i));
					}
				}

				if(jfe.MappedClazz=="java.awt.List")
				{
					int listitemcount = (int)jfe.JavaObject.InvokeMethod("getItemCount")[0];
					for(int i=0;i<listitemcount;i++)
					{
						state.AddElement(new JavaListItemFlavorElement(jfe,i));
					}
				}

				// Only the root item is added here, with an empty index path and index 0; deeper
				// levels come from the jtie branch when that item is expanded in turn.
				if(jfe.MappedClazz=="javax.swing.JTree")
				{
					state.AddElement(new JavaTreeItemFlavorElement(jfe,new List<int>(),0));
				}

				// The root's direct children are added first and the root item last; a null root
				// adds nothing and null children are skipped.
				if(jfe.MappedClazz=="oracle.ewt.dTree.DTree")
				{
					var dtRoot = jfe.JavaObject.InvokeGetProperty("getRoot") as JavaObjectWrapper;
					if(dtRoot != null)
					{
						int dttechildren = (int)dtRoot.InvokeGetProperty("getItemCount");
						for (int i=0; i < dttechildren; i++)
						{
							var f = dtRoot.InvokeMethod("getItem", i)[0] as JavaObjectWrapper;
							if (f != null)
								state.AddElement(new OraTreeItemFlavorElement(jfe, f));
						}
			
						state.AddElement(new OraTreeItemFlavorElement(jfe, dtRoot));
					}
				}

				// Rows and columns are added as siblings, so a 3x2 table yields three row elements
				// followed by two column elements, and cells appear only when those are expanded.
				if(jfe.MappedClazz=="javax.swing.JTable")
				{
					int numRows = (int)jfe.JavaObject.InvokeMethod("getRowCount")[0];
					for(int i=0;i<numRows;i++)
					{
						state.AddElement(new JavaRowFlavorElement(jfe,i));
					}

					int numCols = (int)jfe.JavaObject.InvokeMethod("getColumnCount")[0];
					for(int i=0;i<numCols;i++)
					{
						state.AddElement(new JavaColumnFlavorElement(jfe, i));
					}
				}

				if(jfe.MappedClazz=="javax.swing.table.JTableHeader")
				{
					// The column count comes from the owning table returned by getTable, and each
					// header cell keeps a reference to that table.
					var table = (JavaObjectWrapper)jfe.JavaObject.InvokeGetProperty("getTable");
					var numHeaderCols = (int)table.InvokeGetProperty("getColumnCount");
					for(int i=0;i<numHeaderCols;i++)
					{
						state.AddElement(new JavaHeaderCellFlavorElement(jfe, table, i));
					}
				}

				if(jfe.MappedClazz=="oracle.forms.ui.DrawnPanel")
				{
					AddDrawnElements(state, jfe);
				}

				if(jfe.HasClazz("javax.swing.JEditorPane"))
				{
					// A null document leaves rootElem null, which AddJavaHtmlChildren turns into
					// no children.
					var doc = jfe.jow.Invoke<JavaObjectWrapper>("getDocument");
					var rootElem = doc?.Invoke<JavaObjectWrapper>("getDefaultRootElement");
					AddJavaHtmlChildren(state, jfe, rootElem);
				}
			}

			if(drawnNode != null)
				drawnNode.AddAwtChildComponents(state);

			// Each child path is the parent's ItemPath plus one child index from
			// InvokeGetChildItems, and ix is the position among siblings. For example, parent path
			// [0,2] with items [0,1] gives [0,2,0] at ix 0 and [0,2,1] at ix 1.
			if(jtie != null)
			{
				var items = jtie.Container.JavaObject.InvokeGetChildItems(jtie.ItemPath);
				var ix=0;
				foreach(int i in items)
				{
					var newElem = new List<int>(jtie.ItemPath);
					newElem.Add(i);

					state.AddElement(new JavaTreeItemFlavorElement(jtie.Container,newElem, ix++));
				}
			}
			
			if(orajtie != null)
			{
				int numChildren = (int)orajtie.ItemObject.InvokeGetProperty("getItemCount");
				for (int i=0; i < numChildren; i++)
				{
					var f = orajtie.ItemObject.InvokeMethod("getItem", i)[0] as JavaObjectWrapper;
					if (f != null)
						state.AddElement(new OraTreeItemFlavorElement(orajtie.Container, f));
				}
			}

			// A row expands into one cell per table column, and a column below expands into one
			// cell per table row, both addressed on the owning table.
			if(jre!=null)
			{
				int numCells = (int)jre.Container.JavaObject.InvokeMethod("getColumnCount")[0];
				for(int i=0;i<numCells;i++)
				{
					state.AddElement(new JavaCellFlavorElement(jre.Container, jre.RowIndex,i));
				}
			}

			if(jce!=null)
			{
				int numCells = (int)jce.Container.JavaObject.InvokeMethod("getRowCount")[0];

				for(int i=0;i<numCells;i++)
				{
					state.AddElement(new JavaCellFlavorElement(jce.Container, i, jce.ColumnIndex));
				}
			}

			if(jwfe != null)
			{
				// An HTML element's children are added under the same editor pane as the element
				// itself.
				AddJavaHtmlChildren(state, jwfe.ParentPane, jwfe.JavaObject);
			}
		}

		/// <summary>Adds a java html children to container.</summary>
		static void AddJavaHtmlChildren(GlueRuleExecutionState state, AwtFlavorElement container, JavaObjectWrapper parentElem)
		{
			// A null parent adds nothing; children named "content" are skipped and each other
			// child becomes a web element.
			if(parentElem != null)
			{
				var numChildren = parentElem.Invoke<int>("getElementCount");
				for(int i=0;i<numChildren;i++)
				{
					var child = parentElem.Invoke<JavaObjectWrapper>("getElement", i);
					var name = child.Invoke<string>("getName");
					if(name != "content")
						state.AddElement(new AwtWebFlavorElement(name, child, container));
				}
			}
		}

		/// <summary>
		/// Walks the painter's mBoilerplate.mDisplayTree depth first with a stack, collecting
		/// elements in a list. Non-group nodes only push their mKids. Group nodes are not descended
		/// into: their Frame and Text kids become elements, and a group with null or empty kids
		/// becomes a group element itself.
		/// </summary>
		static void AddDrawnElements(GlueRuleExecutionState state, AwtFlavorElement jfe)
		{
			// Ensures the panel's component and prompt children are inserted only once, right
			// after the first Text element found.
			bool firstText = false;
			var elements = new List<FlavorElement>();
			
			var painter = (JavaObjectWrapper)jfe.JavaObject.InvokeGetProperty("getPainter");
			if(painter != null)
			{
				var boil = (JavaObjectWrapper)painter.InvokeGetField("mBoilerplate");
				if(boil != null)
				{
					var obj = (JavaObjectWrapper)boil.InvokeGetField("mDisplayTree");
					if (obj != null)
					{
						var stack = new Stack<OraDrawnFlavorElement>();
						stack.Push(new OraDrawnFlavorElement(jfe, obj));
						while (stack.Count > 0)
						{
							var node = stack.Pop();

							var kids = (JavaObjectWrapper)node.ItemObject.InvokeGetField("mKids");
							if(node.ItemObject.GetClassName()=="oracle.graphics.vgs.ui.Group")
							{
								if(kids != null)
								{
									var arr = kids.GetArrayItems<JavaObjectWrapper>();
									if (arr.Length > 0)
									{
										foreach (var item in arr)
										{
											var elem = item.GetClassName();
											if (elem == "oracle.graphics.vgs.ui.Frame")
											{
												elements.Add(new OraFrameFlavorElement(jfe, item));
											}
											if (elem == "oracle.graphics.vgs.ui.Text")
											{
												elements.Add(new OraDrawnFlavorElement(jfe, item));
												if(!firstText)
												{
													firstText = true;
													AddDrawnPanelChildren(elements, jfe);
												}
											}
										}
									}
									else
									{
										elements.Add(new OraGroupFlavorElement(jfe, node.ItemObject));
									}
								}
								else
								{
									elements.Add(new OraGroupFlavorElement(jfe, node.ItemObject));
								}
							}
							else
							{
								if(kids != null)
								{
									var arr = kids.GetArrayItems<JavaObjectWrapper>();
									foreach(var item in arr)
									{
										stack.Push(new OraDrawnFlavorElement(jfe, item));
									}
								}
							}
						}
					}
				}
			}

			// If the walk found nothing, or any painter, boilerplate or tree link was null, the
			// panel children are added as a fallback.
			if(elements.Count < 1)
			{
				AddDrawnPanelChildren(elements, jfe);
			}

			// Reversed, so collected [frame, text, child] is added as [child, text, frame].
			elements.Reverse();
			foreach(var fe in elements)
			{
				state.AddElement(fe);
			}
		}

		/// <summary>
		/// Fills a list rather than the rule state. Null items are skipped and PromptItem objects
		/// become label elements; ix counts only the remaining AWT elements, so their indexes stay
		/// consecutive.
		/// </summary>
		static void AddDrawnPanelChildren(List<FlavorElement> state, AwtFlavorElement jfe)
		{
			var items = GetDrawnPanelChildren(jfe);
			int ix=0;
			foreach (var item in items)
			{
				if(item != null)
				{
					FlavorElement fe;
					if (item.GetClassName() == "oracle.forms.handler.PromptItem")
					{
						fe = new OraTextFieldLabelFlavorElement(jfe, item);
						state.Add(fe);
					}
					else
					{
						fe = new AwtFlavorElement(item, jfe, jfe.RootContainerFlavorElement, ix++);
						state.Add(fe);
					}
				}
			}
		}

		/// <summary>Adds a awt child components.</summary>
		static void AddAwtChildComponents(GlueRuleExecutionState state, AwtFlavorElement jfe)
		{
			var children = jfe.JavaObject.InvokeGetChildren();
			var currentClazz = jfe.JavaObject.GetClassName();
			int ix=0;
			foreach(var x in children)
			{
				var child = new AwtFlavorElement(x, jfe, jfe.RootContainerFlavorElement, ix++);
				// The inner ScrollBox$1 child is not added; its own children are added in its
				// place, indexed from zero again.
				if(jfe.MappedClazz == "oracle.ewt.scrolling.scrollBox.ScrollBox" && child.ObjectClazz == "oracle.ewt.scrolling.scrollBox.ScrollBox$1")
				{
					// move one up in tree
					AddAwtChildComponents(state, child);
				}
				else
				{
					var childClazz = child.ObjectClazz;
					// Children of a DrawnPanel are never added here, since those come through
					// AddDrawnElements; the other matches are hidden helper components.
					if(childClazz.Contains("FocusTransferComp") || childClazz== "oracle.ewt.swing.FakeRoot" || 
						childClazz == "oracle.ewt.event.tracking.GlassMouseGrabProvider$Proxy" || currentClazz == "oracle.forms.ui.DrawnPanel")
					{
						//ignore invisible components;
					}
					else
					{
						state.AddElement(child);
					}
				}
			}
		}

		/// <summary>
		/// Extends the list from InvokeGetChildren with the prompt items, so component children
		/// come before prompts.
		/// </summary>
		static List<JavaObjectWrapper> GetDrawnPanelChildren(AwtFlavorElement jfe)
		{

			var joList = jfe.JavaObject.InvokeGetChildren();

			var qeItems = GetTextFieldLabelItems(jfe);

			joList.AddRange(qeItems);

			return joList;
		}

		/// <summary>
		/// Follows painter, then mPromptListItem, then mPrompts, then the elementData array. Any
		/// null link, an empty array or an exception yields an empty array. Null slots in the
		/// returned array are skipped by AddDrawnPanelChildren.
		/// </summary>
		static JavaObjectWrapper[] GetTextFieldLabelItems(AwtFlavorElement jfe)
		{
			try
			{
				var painter = (JavaObjectWrapper)jfe.JavaObject.InvokeGetProperty("getPainter");
				if(painter != null)
				{
					var promptItem = (JavaObjectWrapper)painter.GetProperty("mPromptListItem");
					if(promptItem!=null)
					{
						var prompts = (JavaObjectWrapper)promptItem.InvokeGetField("mPrompts");
						if(prompts != null)
						{
							var elemData = (JavaObjectWrapper)prompts.GetProperty("elementData");
							if(elemData != null)
							{
								var items = elemData.GetArrayItems<JavaObjectWrapper>();
								if(items.Length != 0)
								{
									return items;
								}
							}
						}
					}
				}
				return new JavaObjectWrapper[]{};
			}
			catch(Exception)
			{
				return new JavaObjectWrapper[]{};
			}
		}
	}
}
