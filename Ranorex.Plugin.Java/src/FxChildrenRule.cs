/*
 * Builds the child elements of a JavaFX element in the element tree when a glue rule runs for a
 * given source element. AddFxElements is the entry point: it dispatches on the source element's
 * type. AddFxChildComponents first collects the visual child nodes of a node into a shared
 * rawChildren list. The list, tree and table helpers then pair model items (list items, table rows
 * and columns, tree items) with those nodes, so each item element carries its on-screen node when
 * one exists and null otherwise. Web, Swing-embedding and Win32 children are bridged into their
 * own element types.
 */
using System;
using System.Collections.Generic;
using System.Text;
using NLog;
using Ranorex.Core;

namespace Ranorex.Plugin {
	class FxChildrenRule {
		static readonly Logger logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Each type test is a separate if rather than an else-if, so a source element that matches
		/// several of these types gets the children of every matching branch added.
		/// </summary>
		internal static void AddFxElements(GlueRuleExecutionState state) {
			if (state.SourceFlavorElement is FxFlavorElement jfe) {
				AddFxChildComponents(state, jfe);
			}
			if (state.SourceFlavorElement is FxTableRowItemFlavorElement tableRowItem) {
				AddTableRowCells(state, tableRowItem);
			}
			if (state.SourceFlavorElement is FxTreeItemFlavorElement treeItemFlavorElement) {
				AddTreeChildItems(state, treeItemFlavorElement.TreeParent, treeItemFlavorElement);
			}
			if (state.SourceFlavorElement is IFxVisualItem visualContainer) {
				if (visualContainer.VisualItem != null) {
					AddFxChildComponents(state, visualContainer.VisualItem);
				}
			}
			if (state.SourceFlavorElement is AwtFlavorElement awtFlavorElement) {
				// A JFXPanel is an AWT component hosting a JavaFX scene; the scene's root node
				// becomes the single child, with the AWT element as both its parent and its root
				// container.
				if (awtFlavorElement.jow.IsClass("javafx.embed.swing.JFXPanel")) {
					var scene = awtFlavorElement.jow.Invoke<JavaObjectWrapper>("getScene");
					if (scene != null) {
						// The wrapper is marked as JavaFX before getRoot is invoked on it.
						scene.Tech = JavaTech.Fx;
						var root = scene.Invoke<JavaObjectWrapper>("getRoot");
						state.AddElement(new FxFlavorElement(root, awtFlavorElement, awtFlavorElement));
					}
				}
			}
			if (state.SourceFlavorElement is FxWebDocumentFlavorElement document) {
				var webEngine = document.Engine;
				// The web document's children come from the DOM root element of the engine's
				// loaded document, while a web element (below) continues from its own HTML element
				// within the same document.
				var newRoot = webEngine.Invoke<JavaObjectWrapper>("getDocument").Invoke<JavaObjectWrapper>("getDocumentElement");
				AddFxWebChildren(state, document, newRoot);
			}
			if (state.SourceFlavorElement is FxWebFlavorElement webFlavorElement) {
				AddFxWebChildren(state, webFlavorElement.ParentDocument, webFlavorElement.HtmlElement);
			}
		}

		/// <summary>
		/// Collects the nodes under parentNode that survive the filter rules, with filtered nodes
		/// replaced by their own surviving descendants. When thisIsElsewhere is true, the
		/// "processed elsewhere" check is skipped.
		/// </summary>
		internal static List<JavaObjectWrapper> GetNodeChildrenFilteredInternal(JavaObjectWrapper parentNode, bool thisIsElsewhere) {
			var rawChildren = new List<JavaObjectWrapper>();
			GetNodeChildrenFilteredInternal(parentNode, parentNode, rawChildren, thisIsElsewhere);
			return rawChildren;
		}

		static void AddFxChildComponents(GlueRuleExecutionState state, FxFlavorElement jfe) {
			var visualNode = jfe.JavaObject;
			var window = jfe as FxWindowFlavorElement;
			if (window != null) {
				// For a window, the scene's root node, not the window object, is the node whose
				// children are listed.
				visualNode = window.JavaObject.Invoke<JavaObjectWrapper>("getScene").Invoke<JavaObjectWrapper>("getRoot");
			}
			bool isVisualNode = window != null || jfe.IsClass("javafx.scene.Parent");
			List<JavaObjectWrapper> rawChildren = new List<JavaObjectWrapper>();
			// When this branch is skipped, rawChildren stays empty, so every list, table or tree
			// item below gets a null visual.
			if (isVisualNode && !FxFilterRules.AreNodeChildrenFiltered(jfe.jow)) {
				AddFxChildrenFiltered(state, jfe, visualNode, rawChildren);
			}
			AddListViewItems(state, jfe, rawChildren);
			AddTableRows(state, jfe, rawChildren);
			AddTreeItems(state, jfe, rawChildren);
			if (jfe.MappedClazz == "javafx.embed.swing.SwingNode") {
				JavaObjectWrapper awtContent = jfe.jow.Invoke<JavaObjectWrapper>("getContent");
				if (awtContent != null) {
					awtContent.Tech = JavaTech.DontCare; // Since a SwingNode is not a JFXPanel we set it to DontCare to use the IJCOM method to connect to it.
					state.AddElement(new AwtFlavorElement(awtContent, jfe, jfe.RootContainerFlavorElement, 0));
				}
			}
			if (jfe.MappedClazz == "javafx.scene.web.WebView") {
				JavaObjectWrapper webEngine = jfe.jow.Invoke<JavaObjectWrapper>("getEngine");
				if (webEngine != null) {
					state.AddElement(new FxWebDocumentFlavorElement(jfe, webEngine));
				}
			}
			if (jfe.AsEquivalentWin32FlavorElement() is Win32FlavorElement win32FlavorElement) {
				foreach (var handle in Win32Flavor.GetChildWindowHandles(win32FlavorElement.Handle)) {
					var f32Element = (Win32FlavorElement) Win32Flavor.CreateFlavorElement(handle, out var refineMode, out var _);
					// Webview2 embeds an HwndWrapper[DefaultDomain;e9d555104c8144b4a41827a33c398864] window for mouse events, so we have to filter it out.
					if (f32Element.ClassName.StartsWith("WebView2")) {
						// Only child windows whose class name starts with "WebView2" become
						// children; every other child window handle is passed over.
						state.AddElement(f32Element);
					}
				}
			}
		}

		static void AddListViewItems(GlueRuleExecutionState state, FxFlavorElement jfe, List<JavaObjectWrapper> rawChildren) {
			if (jfe.MappedClazz == "javafx.scene.control.ListView") {
				// Each model item from getItems is paired with the raw child whose getItem returns
				// it. A null Value means no cell node currently shows that item. Index counts
				// positions in the joined result.
				var qualifying = FxUtil.JoinOuterLeftUnique(
					jfe.jow.Invoke<JavaObjectWrapper>("getItems").GetArrayItems<object>(), rawChildren,
					it => it,
					jow => jow.Invoke<object>("getItem"));
				int index = 0;
				foreach (var kvp in qualifying) {
					FxFlavorElement fxVisual = kvp.Value == null ? null : new FxFlavorElement(kvp.Value, jfe, jfe.RootContainerFlavorElement);
					state.AddElement(new FxListItemFlavorElement(jfe, kvp.Key, fxVisual, index));
					index++;
				}
			}
		}

		static void AddTableRows(GlueRuleExecutionState state, FxFlavorElement jfe, List<JavaObjectWrapper> rawChildren) {
			if (jfe.MappedClazz == "javafx.scene.control.TableView") {
				var qualifying = FxUtil.JoinOuterLeftUnique(
					jfe.jow.Invoke<JavaObjectWrapper>("getItems").GetArrayItems<object>(), rawChildren,
					it => it,
					jow => jow.Invoke<object>("getItem"));
				int index = 0;
				foreach (var kvp in qualifying) {
					FxFlavorElement fxVisual = kvp.Value == null ? null : new FxFlavorElement(kvp.Value, jfe, jfe.RootContainerFlavorElement);
					state.AddElement(new FxTableRowItemFlavorElement(jfe, kvp.Key, fxVisual, index));
					index++;
				}
			}
		}

		static void AddTableRowCells(GlueRuleExecutionState state, FxTableRowItemFlavorElement jfe) {
			JavaObjectWrapper[] tableColumns = jfe.Table.jow.Invoke<JavaObjectWrapper>("getColumns").GetArrayItems<JavaObjectWrapper>();
			int columnIndex = 0;
			// Without a row node there are no cell nodes, so each column's value comes only from
			// the cell value callback.
			if (jfe.ItemVisual == null) { // No visual node, using ValueFactory
				foreach (JavaObjectWrapper tableColumn in tableColumns) {
					object cell;
					try {
						object[] cellValueResult = jfe.ItemObject.InvokeGetSpecialProperty("cellvaluecallback", jfe.Table.jow, jfe.ItemObject, tableColumn);
						// The callback result is used only when it has at least two entries;
						// element [1] is the cell value.
						if (cellValueResult.Length >= 2) {
							cell = cellValueResult[1];
							state.AddElement(new FxTableCellFlavorElement(jfe.Table, cell, null, jfe, tableColumn, jfe.Index, columnIndex));
						}
					} catch (Exception ex) {
						logger.Warn(() => "Error in AddTableRowCells/NoVisual: " + ex);
					}
					// The column index advances even when the call threw or returned too little,
					// so later cells keep their real column position.
					columnIndex++;
				}
			} else { // With visual node
				// Filtered cell nodes of the row are matched to columns by their getTableColumn
				// value.
				List<JavaObjectWrapper> rawChildren = GetNodeChildrenFilteredInternal(jfe.ItemVisual.jow, true);
				var qualifying = FxUtil.JoinOuterLeftUnique(
					tableColumns, rawChildren,
					col => col,
					jow => jow.Invoke<JavaObjectWrapper>("getTableColumn"));
				foreach (var kvp in qualifying) {
					try {
						object[] cellValueResult = jfe.ItemObject.InvokeGetSpecialProperty("cellvaluecallback", jfe.Table.jow, jfe.ItemObject, kvp.Key);
						if (cellValueResult.Length >= 2) {
							var fxVisual = kvp.Value == null ? null : new FxFlavorElement(kvp.Value, jfe, jfe.Table.RootContainerFlavorElement);
							if (fxVisual != null) {
								// When the value is null, or when the callback's element [0] is
								// the row item itself (same ObjectId), the cell text is built from
								// the node's children. For example, children with texts "Foo" and
								// "Bar" give "Foo Bar" after the trailing blank is trimmed.
								if (cellValueResult[1] == null || (cellValueResult[0] is JavaObjectWrapper wrapper && wrapper.ObjectId == jfe.ItemObject.ObjectId)) {
									// This is kind of a hack since for a cell there exists a node, but we can't reach the text of a cell itself since a cell has a null-value.
									// Hence we assemble the text by getting all the children and their text and joining it by a blank.
									var children = fxVisual.jow.InvokeGetChildren();
									var sb = new StringBuilder();
									foreach (var child in children) {
										sb.Append(child.Invoke<string>("getText"));
										sb.Append(" ");
									}

									cellValueResult[1] = sb.ToString().Trim();
								}
							}
							state.AddElement(new FxTableCellFlavorElement(jfe.Table, cellValueResult[1], fxVisual, jfe, kvp.Key, jfe.Index, columnIndex));
						}
					} catch (Exception ex) {
						logger.Warn(() => "Error in AddTableRowCells/Visual: " + ex);
					}
					columnIndex++;
				}
				// Row children not matched to any column are added as plain JavaFX elements so
				// they stay reachable.
				var visuals = new HashSet<long>();
				foreach (var kvp in qualifying) {
					if (kvp.Value != null) {
						visuals.Add(kvp.Value.ObjectId);
					}
				}
				foreach (var node in rawChildren) {
					if (!visuals.Contains(node.ObjectId)) {
						state.AddElement(new FxFlavorElement(node, jfe, jfe.Table.RootContainerFlavorElement));
					}
				}
			}
		}

		static void AddTreeItems(GlueRuleExecutionState state, FxFlavorElement treeParent, List<JavaObjectWrapper> rawChildren) {
			if (treeParent.MappedClazz == "javafx.scene.control.TreeView" || treeParent.MappedClazz == "javafx.scene.control.TreeTableView") {
				var root = treeParent.jow.Invoke<JavaObjectWrapper>("getRoot");
				object[] rootNode;
				// With isShowRoot true, the root item is the only top-level entry; otherwise its
				// children take its place.
				if (treeParent.jow.Invoke<bool>("isShowRoot")) {
					rootNode = new object[] {root};
				} else {
					rootNode = root.Invoke<JavaObjectWrapper>("getChildren").GetArrayItems<object>();
				}
				var qualifying = FxUtil.JoinOuterLeftUnique(
					rootNode, rawChildren,
					it => it,
					jow => jow.Invoke<object>("getTreeItem"));
				int index = 0;
				foreach (var kvp in qualifying) {
					FxFlavorElement fxVisual = kvp.Value == null ? null : new FxFlavorElement(kvp.Value, treeParent, treeParent.RootContainerFlavorElement);
					state.AddElement(new FxTreeItemFlavorElement(treeParent, state.SourceFlavorElement as FxTreeItemFlavorElement, kvp.Key as JavaObjectWrapper, fxVisual, index));
					index++;
				}
			}
		}

		static void AddTreeChildItems(GlueRuleExecutionState state, FxFlavorElement treeParent, FxTreeItemFlavorElement parentNode) {
			var node = parentNode.ItemObject;
			// The visual nodes are searched under the whole tree control, not under the item, and
			// are matched to the item's child items by getTreeItem.
			var rawChildren = GetNodeChildrenFilteredInternal(treeParent.jow, true);
			var qualifying = FxUtil.JoinOuterLeftUnique(
				node.Invoke<JavaObjectWrapper>("getChildren").GetArrayItems<object>(), rawChildren,
				it => it,
				jow => jow.Invoke<object>("getTreeItem"));
			int index = 0;
			foreach (var kvp in qualifying) {
				FxFlavorElement fxVisual = kvp.Value == null ? null : new FxFlavorElement(kvp.Value, treeParent, treeParent.RootContainerFlavorElement);
				state.AddElement(new FxTreeItemFlavorElement(treeParent, state.SourceFlavorElement as FxTreeItemFlavorElement, kvp.Key as JavaObjectWrapper, fxVisual, index));
				index++;
			}
		}

		static void AddFxChildrenFiltered(GlueRuleExecutionState state, FxFlavorElement parentElement,
			JavaObjectWrapper parentNode, List<JavaObjectWrapper> rawChildren) {
			var nodeChildren = parentNode.InvokeGetChildren();
			// The children are reversed before anything else, so both rawChildren and ChildIndex
			// follow the reverse of InvokeGetChildren's order. Every child, including ones
			// processed elsewhere or filtered, is recorded in rawChildren.
			nodeChildren.Reverse();
			rawChildren.AddRange(nodeChildren);
			// The index counts only the elements actually added, so skipped or filtered nodes
			// leave no gaps.
			int index = 0;
			foreach (var child in nodeChildren) {
				if (!FxFilterRules.IsNodeProcessedElsewhere(child)) {
					if (!FxFilterRules.IsNodeFiltered(parentElement.jow, child)) {
						var fxElement = new FxFlavorElement(child, parentElement, parentElement.RootContainerFlavorElement) {
							ChildIndex = index,
						};
						state.AddElement(fxElement);
						index++;
					} else {
						// A filtered node is passed over and its children are lifted to this
						// parent; that child's list is appended to rawChildren.
						AddFxChildrenFiltered(state, parentElement, child, rawChildren);
					}
				}
			}
		}

		static void AddFxWebChildren(GlueRuleExecutionState state, FxWebDocumentFlavorElement document, JavaObjectWrapper htmlElement) {
			foreach (JavaObjectWrapper child in htmlElement.InvokeGetSpecialProperty("webelementchildren")) {
				string tagName = child.Invoke<string>("getTagName");
				state.AddElement(new FxWebFlavorElement(tagName, child, document, document.WebView));
			}
		}

		static void GetNodeChildrenFilteredInternal(JavaObjectWrapper parentNode, JavaObjectWrapper currentNode, List<JavaObjectWrapper> rawChildren, bool thisIsElsewhere) {
			var children = currentNode.InvokeGetChildren();
			children.Reverse();
			foreach (var child in children) {
				// When thisIsElsewhere is false, nodes claimed by another rule are dropped along
				// with their whole subtree.
				if (thisIsElsewhere || !FxFilterRules.IsNodeProcessedElsewhere(child)) {
					if (!FxFilterRules.IsNodeFiltered(parentNode, child)) {
						rawChildren.Add(child);
					} else {
						// Recursion keeps the original parentNode, so the filter is always judged
						// against the top parent, and the surviving descendants are flattened into
						// one list.
						GetNodeChildrenFilteredInternal(parentNode, child, rawChildren, thisIsElsewhere);
					}
				}
			}
		}
	}
}
