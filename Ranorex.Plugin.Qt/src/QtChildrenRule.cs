/*
 * Builds the child elements of a Qt flavor element in the representation tree. Execute tests the
 * source element against each element kind with independent checks, so one widget can match more
 * than one block. Table rows and columns yield cells, and non-cell tree items yield their other
 * columns and sub-items. Graphics items yield sub-items, QQuickWidget and QWindowContainer widgets
 * yield Quick children, and every widget also gets its widget children after any class-specific
 * items. Counts are read from the owning container through '#'-prefixed property names, and
 * elements go to state.AddElement in creation order.
 */
using System;
using System.Collections.Generic;
using Ranorex.Core.Reporting;
using Ranorex.Core;
using System.Runtime.Remoting;
using System.Threading;
using Ranorex.QtInjector;
using Timer = System.Timers.Timer;

namespace Ranorex.Plugin
{
    /// <summary> 
    /// Creates element hierarchy in representation tree from children of passed element.      
    /// </summary>
    /// <see cref="IFlavorElement">See FlavorElement class for more information about flavor elements.</see>
    public class QtChildrenRule : LineageGlueRule
    {
        /// <summary>
        /// Creates the Qt child components.
        /// </summary>
        public QtChildrenRule()
            : base("qt_child_components",
                   "Creates the Qt child components.", "qt", "qt", Action.Create)
        {
        }

        /// <summary>
        /// Execute the glue rule to create flavor elements from children of passed element.
        /// </summary>
        /// <param name="state"> The state.
        /// </param>
        public override void Execute(GlueRuleExecutionState state)
        {
            // AddTableChildren produces the rows and columns. Each one here expands into one cell
            // per column or per row, so a cell appears under both its row and its column.
            var qtRow = state.SourceFlavorElement as QtTableRowFlavorElement;
            if (qtRow != null)
            {
                var colCount = qtRow.Container.GetWidgetItemProp<int>("#colcount", 0);
                for (var cindex = 0; cindex < colCount; ++cindex)
                    state.AddElement(new QtTableCellFlavorElement(qtRow.Container, qtRow.RowIndex, cindex));
            }
            var qtCol = state.SourceFlavorElement as QtTableColumnFlavorElement;
            if (qtCol != null)
            {
                var rowCount = qtCol.Container.GetWidgetItemProp<int>("#itemcount", 0);
                for (var rindex = 0; rindex < rowCount; ++rindex)
                    state.AddElement(new QtTableCellFlavorElement(qtCol.Container, rindex, qtCol.ColIndex));
            }

            var qtTreeItem = state.SourceFlavorElement as QtTreeItemFlavorElement;
            if (qtTreeItem != null && !qtTreeItem.IsCell)
            {
                var colCount = qtTreeItem.Container.GetWidgetTreeItemProp<int>("#treecolcount", 0, qtTreeItem.TreePath);
                // Non-cell items only. The first loop covers columns from 1 upward at the same
                // path, and the second appends each sub-item index to the path at column 0. For
                // path [2] with 3 columns and 2 sub-items, this adds expand and item elements for
                // ([2],1), ([2],2), ([2,0],0) and ([2,1],0), eight in all.
                for (int cindex = 1; cindex < colCount; ++cindex)
                {
                    state.AddElement(new QtTreeItemFlavorElement(qtTreeItem.Container, qtTreeItem.TreePath, cindex,
                                                                 QtTreeItemFlavorElement.TreeItemKind.expand));
                    state.AddElement(new QtTreeItemFlavorElement(qtTreeItem.Container, qtTreeItem.TreePath, cindex,
                                                                 QtTreeItemFlavorElement.TreeItemKind.item));
                }
                var itemCount = qtTreeItem.Container.GetWidgetTreeItemProp<int>("#treeitemcount", 0, qtTreeItem.TreePath);
                for (int iindex = 0; iindex < itemCount; ++iindex)
                {
                    var path = new List<int>(qtTreeItem.TreePath) { iindex };
                    state.AddElement(new QtTreeItemFlavorElement(qtTreeItem.Container, path.ToArray(), 0,
                                                                 QtTreeItemFlavorElement.TreeItemKind.expand));
                    state.AddElement(new QtTreeItemFlavorElement(qtTreeItem.Container, path.ToArray(), 0,
                                                                 QtTreeItemFlavorElement.TreeItemKind.item));
                }
            }

            var qtGfxItem = state.SourceFlavorElement as QtGfxItemFlavorElement;
            if (qtGfxItem != null)
            {
                // Each sub-item index is appended to this item's path and goes through
                // AddWidgetOrGfxItem, the same route as top-level items.
                var itemCount = qtGfxItem.Container.GetWidgetGfxItemProp<int>("#gfxitemcount", 0, qtGfxItem.ItemPath);
                for (int iindex = 0; iindex < itemCount; ++iindex)
                {
                    var path = new List<int>(qtGfxItem.ItemPath) { iindex };
                    AddWidgetOrGfxItem(state, qtGfxItem.Container, path.ToArray());
                }
            }

            var qtWidget = state.SourceFlavorElement as QtWidgetFlavorElement;
            if (qtWidget != null && qtWidget.IsClazz("QQuickWidget"))
            {
                var quick = qtWidget.QtBaseProxy.GetQuickAutomation();
                // The Quick item is fetched by the widget's handle through the '#itemfromwidget'
                // pseudo-property. Every child of it becomes a Quick element whose WidgetContainer
                // is this widget. The widget still reaches the generic widget block below.
                ObjPtr item = (ObjPtr)quick.GetQuickProperty(qtWidget.ElemId, "#itemfromwidget");
                var childs = quick.GetChildren(item.Value);
                foreach (var ch in childs)
                {
                    var qtQuick = new QtQuickFlavorElement(qtWidget.QtBaseProxy, quick, qtWidget, qtWidget.RootContainer, QtFlavor.CreateObjInfo(qtWidget, ch.Id));
                    qtQuick.WidgetContainer = qtWidget;
                    state.AddElement(qtQuick);
                }
            }

            var qtWidget2 = state.SourceFlavorElement as QtWidgetFlavorElement;
            if (qtWidget2 != null && qtWidget2.IsClazz("QWindowContainer"))
            {
                var quick = qtWidget2.QtBaseProxy.GetQuickAutomation();
                ObjPtr item = (ObjPtr)quick.GetQuickProperty(qtWidget2.ElemId, "#itemfromwc");
                var childs = quick.GetChildren(item.Value);
                // Unlike QQuickWidget, only the first child of the container's item is added, and
                // an empty child list adds nothing.
                if (childs.Count > 0)
                {
                    var childId = childs[0].Id;
                    var qtQuick = new QtQuickFlavorElement(qtWidget2.QtBaseProxy, quick, qtWidget2, qtWidget2.RootContainer, QtFlavor.CreateObjInfo(qtWidget2, childId));
                    qtQuick.WidgetContainer = qtWidget2;
                    state.AddElement(qtQuick);
                }
            }

            var qfe = state.SourceFlavorElement as QtWidgetFlavorElement;
            if (qfe != null)
            {
                var children = qfe.QtWidgetProxy.GetChildren(qfe.ElemId);            
                bool isTab = qfe.MappedClazz == "QTabBar";
                bool isList = qfe.MappedClazz == "QListView" || qfe.MappedClazz == "QHeaderView";
                bool isTree = qfe.MappedClazz == "QTreeView";
                bool isTable = qfe.MappedClazz == "QTableView";
                bool isGfx = qfe.MappedClazz == "QGraphicsView";
                bool isScroll = qfe.MappedClazz == "QScrollBar";
                bool isSpinBox = qfe.MappedClazz == "QSpinBox";
                // At most one class-specific handler runs, chosen by MappedClazz in this order.
                // QListView and QHeaderView share the list handler.
                if (isScroll)                                
                    AddScrollBarChildren(state, qfe);                
                else if (isTab)
                    AddTabChildren(state, qfe);
                else if (isList)
                    AddListChildren(state, qfe);
                else if (isTable)
                    AddTableChildren(state, qfe);
                else if (isTree)
                    AddTreeChildren(state, qfe);
                else if (isGfx)
                    AddGfxChildren(state, qfe);
                else if (isSpinBox)
                    AddSpinBoxChildren(state, qfe);
                // Runs for every widget, so class-specific items always come before the ordinary
                // widget children.
                AddWidgetChildren(state, qfe, children);
            }

            var qfq = state.SourceFlavorElement as QtQuickFlavorElement;
            if (qfq != null)
            {
                var children = qfq.QtQuickProxy.GetChildren(qfq.ElemId);
                var childResultList = new List<KeyValuePair<int, QtFlavorElement>>();
                // Quick children are collected, filtered and sorted into a list first and only
                // then added. Their order therefore follows AddQuickChildren's sort, not the
                // remote child order.
                AddQuickChildren(childResultList, qfq, children, true);                
                foreach (var pair in childResultList)
                    state.AddElement(pair.Value);
            }

            // Widgets of the window subtype also get title-bar elements built from their Win32
            // flavor element.
            var widget = qfe as QtWidgetWindowFlavorElement;
            if(widget != null)
                MsaaWindowRule.AddTitleBarElements(state, widget.Win32FlavorElement);
        }

        private static void AddWidgetChildren(GlueRuleExecutionState state, QtWidgetFlavorElement qfeParent, IList<ObjInfo> children)
        {
            if (children != null)
            {
                // A null child list adds nothing. Under QMenu or QMenuBar, QAction children become
                // menu items, and other children that are not widgets are dropped.
                var isMenu = qfeParent.MappedClazz == "QMenu" || qfeParent.MappedClazz == "QMenuBar";
                              
                foreach (var childInfo in children)
                {
                    FlavorElement element = null;
                    if (childInfo.Types.Contains("QWidget;"))
                    {
                        // A filtered child is not added itself. Its own children are added in its
                        // place under the same parent, recursing as long as filtering continues.
                        if (QtFlavor.IsWidgetFiltered(childInfo, qfeParent))
                        {
                            AddWidgetChildren(state, qfeParent, qfeParent.QtWidgetProxy.GetChildren(childInfo.Id));
                        }
                        else if (childInfo.Types.StartsWith("QWidget;") && qfeParent.MappedClazz == "QGraphicsView")
                            //ignore direct QWidget children of QGraphicsView
                            continue;
                        else
                        {                            
                            element = new QtWidgetFlavorElement(qfeParent.QtBaseProxy, qfeParent.QtWidgetProxy, qfeParent,
                                qfeParent.RootContainer, childInfo);
                        }
                    }
                    else if (isMenu && childInfo.Types.Contains("QAction;"))
                    {
                        element = new QtMenuItemFlavorElement(qfeParent.QtBaseProxy, qfeParent.QtWidgetProxy, qfeParent,
                            qfeParent.RootContainer, childInfo);
                    }
                    if (element != null)                                                
                        state.AddElement(element);                    
                }
            }
        }

        /// <summary>
        /// With the plugins.qt.quickfiltered setting on, a parent whose class filters its children
        /// contributes nothing, and children without QQuickItem in their types are dropped.
        /// Children for which IsQuickItemFiltered holds are replaced by their own children,
        /// collected recursively into the same list. With the setting off every child becomes an
        /// element.
        /// </summary>
        private static void AddQuickChildren(List<KeyValuePair<int, QtFlavorElement>> childResultList, QtQuickFlavorElement qfeParent, List<ObjInfo> children, bool applyChildFilter)
        {
            var hasFilter = Configuration.Current.Get<bool>("plugins.qt.quickfiltered");
            if (hasFilter && applyChildFilter && QtQuickFlavorElement.AreChildrenFiltered(qfeParent.MappedClazz))
                return;
            var childList = new List<KeyValuePair<int, QtFlavorElement>>();
            if (children != null)
            {
                for (var i = 0; i < children.Count; i++)
                {
                    var chObjInfo = children[i];
                    QtFlavorElement element = null;
                    if (!hasFilter || chObjInfo.Types.Contains("QQuickItem;"))
                    {
                        if (hasFilter && QtFlavor.IsQuickItemFiltered(qfeParent, chObjInfo))
                        {
                            AddQuickChildren(childList, qfeParent, qfeParent.QtQuickProxy.GetChildren(chObjInfo.Id), applyChildFilter);
                        }
                        else
                        {
                            // Records the position in the unfiltered child list; hoisted
                            // grandchildren keep indexes from their own parent's list.
                            chObjInfo.Index = i;
                            element = new QtQuickFlavorElement(qfeParent.QtBaseProxy, qfeParent.QtQuickProxy, qfeParent,
                                                               qfeParent.RootContainer, chObjInfo);
                        }
                    }
                    // Key 0 is a placeholder that the renumbering loop replaces.
                    if (element != null)                    
                        childList.Add(new KeyValuePair<int, QtFlavorElement>(0, element));
                }
                //renumger so the tabbing order is always the same sine children not neccessarily voncxecutive
                for (var i = 0; i < childList.Count; i++)
                {
                    var pair = childList[i];
                    childList[i] = new KeyValuePair<int, QtFlavorElement>(i, pair.Value);
                }

                // Higher SortZ sorts first, and on equal SortZ the later position sorts first;
                // keys 0,1,2 with equal SortZ end up as 2,1,0. Hoisted grandchildren were appended
                // before renumbering, so they are sorted together with direct children.
                childList.Sort((a, b) => a.Value.SortZ != b.Value.SortZ ? b.Value.SortZ - a.Value.SortZ : b.Key - a.Key);
                foreach (var pair in childList)
                    childResultList.Add(pair);
            }
        }

        private static void AddTabChildren(GlueRuleExecutionState state, QtWidgetFlavorElement qfeParent)
        {
            // Reads the widget's own count property, not a '#' pseudo-property, and adds one tab
            // element per index.
            int count = qfeParent.GetProp<int>("count");
            for (int i = 0; i < count; i++)
                state.AddElement(new QtTabItemFlavorElement(qfeParent, i));
        }

        private static void AddListChildren(GlueRuleExecutionState state, QtWidgetFlavorElement qfeParent)
        {
            int count = qfeParent.GetWidgetItemProp<int>("#itemcount", 0);
            for (int i = 0; i < count; i++)
                state.AddElement(new QtListItemFlavorElement(qfeParent, i));
        }

        private static void AddTableChildren(GlueRuleExecutionState state, QtWidgetFlavorElement qfeParent)
        {
            // Rows and columns are added as siblings under the table. Their cells are built when
            // this rule runs on each row or column.
            int rCount = qfeParent.GetWidgetItemProp<int>("#itemcount", 0);
            for (int i = 0; i < rCount; i++)
                state.AddElement(new QtTableRowFlavorElement(qfeParent, i));
            int cCount = qfeParent.GetWidgetItemProp<int>("#colcount", 0);
            for (int i = 0; i < cCount; i++)
                state.AddElement(new QtTableColumnFlavorElement(qfeParent, i));
        }

        private static void AddTreeChildren(GlueRuleExecutionState state, QtWidgetFlavorElement qfeParent)
        {
            // An empty path addresses the tree's top level. Each top-level index gets an expand
            // element and an item element at column 0.
            int count = qfeParent.GetWidgetTreeItemProp<int>("#treeitemcount", 0, new int[0]);
            for (int i = 0; i < count; i++)
            {
                state.AddElement(new QtTreeItemFlavorElement(qfeParent, new[] { i }, 0,
                                                             QtTreeItemFlavorElement.TreeItemKind.expand));
                state.AddElement(new QtTreeItemFlavorElement(qfeParent, new[] { i }, 0,
                                                             QtTreeItemFlavorElement.TreeItemKind.item));
            }
        }

        private static void AddGfxChildren(GlueRuleExecutionState state, QtWidgetFlavorElement qfeParent)
        {
            int count = qfeParent.GetWidgetGfxItemProp<int>("#gfxitemcount", 0, new int[0]);
            for (int i = 0; i < count; i++)
            {
                AddWidgetOrGfxItem(state, qfeParent, new[] { i });
            }
        }

        private static void AddScrollBarChildren(GlueRuleExecutionState state, QtWidgetFlavorElement qfe)
        {
            // Added unconditionally, in the order Left, Right, Slider.
            state.AddElement(new QtScrollBarElement(state, qfe, ScrollBarButtonKind.Left));
            state.AddElement(new QtScrollBarElement(state, qfe, ScrollBarButtonKind.Right));
            state.AddElement(new QtScrollBarElement(state, qfe, ScrollBarButtonKind.Slider));            
        }

        private static void AddSpinBoxChildren(GlueRuleExecutionState state, QtWidgetFlavorElement qfeParent)
        {
            state.AddElement(new QtSpinBoxElement(state, qfeParent, SpinBoxButtonKind.Up));
            state.AddElement(new QtSpinBoxElement(state, qfeParent, SpinBoxButtonKind.Down));            
        }

        private static void AddWidgetOrGfxItem(GlueRuleExecutionState state, QtWidgetFlavorElement qfeParent, int[] index)
        {
            // Item types 11 and 12 are resolved to an object through '#gfxitemobj'. The object is
            // added as a widget element linked to its graphics item via SetProxyGfxItem, and a
            // zero pointer adds nothing. Type -1 adds nothing, and any other type becomes a plain
            // graphics item element.
            int ittype = qfeParent.GetWidgetGfxItemProp<int>("#gfxitemtype", 0, index);
            if (ittype == 11 || ittype == 12)
            {
                var ptr = qfeParent.GetWidgetGfxItemProp<ObjPtr>("#gfxitemobj", 0, index);
                if (ptr.Value != 0)
                {
                    var value = ptr.Value;
                    var qfe = new QtWidgetFlavorElement(qfeParent.QtBaseProxy, qfeParent.QtWidgetProxy, qfeParent,
                                qfeParent.RootContainer, QtFlavor.CreateObjInfo(qfeParent, value));
                    qfe.SetProxyGfxItem(new QtGfxItemFlavorElement(qfeParent, index, ittype));
                    state.AddElement(qfe);
                }
            }
            else if (ittype != -1)
                state.AddElement(new QtGfxItemFlavorElement(qfeParent, index, ittype));
        }
    }
}
