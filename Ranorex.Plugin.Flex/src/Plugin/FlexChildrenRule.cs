/*
 * Glue rule that expands a Flex flavor element into its children. It asks the Flash side for an
 * XML description and turns each node into a child flavor element. Tree items, grid rows and grid
 * columns have their own queries. Every other element goes through
 * HandleUIComponentAndDisplayObject, which maps node names and the source element's role to
 * element kinds. AIR windows also get their native title bar elements from MsaaWindowRule.
 */
using System;
using System.Collections.Generic;
using Ranorex.Core;
using static Ranorex.Core.Paths;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;
using Ranorex.Libs.Util;
using Ranorex.Libs.Xml;
namespace Ranorex.Plugin
{
	/// <summary>
	/// Gets the flexchildren.
	/// </summary>
	public class FlexChildrenRule : LineageGlueRule
	{
		public FlexChildrenRule() : base("flex_child_elements", "Creates the Flex child elements.", "flex", "flex", Action.Create) {}
		public override void Execute(GlueRuleExecutionState state)
		{
			var ffe = state.SourceFlavorElement as FlexFlavorElement;
			
			// Non-Flex sources produce no children.
			if (ffe == null)
				return;
			var ftife = ffe as FlexTreeItemFlavorElement;
			var flife = ffe as FlexListItemFlavorElement;
			var fgrow = ffe as FlexGridRowFlavorElement;
			var fgcol = ffe as FlexGridColumnFlavorElement;
			var fgcell = ffe as FlexGridCellFlavorElement;
			
			if (ftife != null) {
				// Tree items query by container id and their own id, and each "dataitem" node
				// becomes a nested tree item whose parent is this item.
				XmlDoc doc = ffe.InvokeGetTreeChildIds(ftife.containerId, ftife.RxId);
				if (doc != null && doc.Children != null) {
					foreach (XmlNode node in doc.Children) {
						if (node.Name == "dataitem")
							state.AddElement(new FlexTreeItemFlavorElement(ffe.Swf, node, ftife, ftife.RootContainerFlavorElement));
					}
				}
			} else if (fgrow != null) {
				// A grid row yields one cell per "dataitem" node, and each cell is tagged with the
				// row's index.
				XmlDoc doc = ffe.InvokeGetGridCellsRow(fgrow.containerId, fgrow.RxId);
				if (doc != null && doc.Children != null) {
					foreach (XmlNode node in doc.Children) {
						if (node.Name == "dataitem")
							state.AddElement(new FlexGridCellFlavorElement(ffe.Swf, node, fgrow, fgrow.Index, fgrow.RootContainerFlavorElement));
					}
				}
			} else if (fgcol != null) {
				// A grid column queries by its column index. Each cell takes the current value of
				// idx, which is then increased, so consecutive cells get consecutive indices.
				XmlDoc doc = ffe.InvokeGetGridCellsCol(fgcol.containerId, fgcol.Index);
				if (doc != null && doc.Children != null) {
					int idx = -1;
					foreach (XmlNode node in doc.Children) {
						if (node.Name == "dataitem")
							state.AddElement(new FlexGridCellFlavorElement(ffe.Swf, node, fgcol, idx++, fgcol.RootContainerFlavorElement));
					}
				}
			} else {
				HandleUIComponentAndDisplayObject(state, ffe, ftife, flife, fgcell);
			}
			// This runs after whichever branch above was taken, so an AIR window gets both its
			// Flex children and its title bar elements.
			var airFfe = ffe as AirWindowFlavorElement;
			if (airFfe != null)
			{
				MsaaWindowRule.AddTitleBarElements(state, airFfe.Win32FlavorElement);
			}
		}

		private static void HandleUIComponentAndDisplayObject(GlueRuleExecutionState state, FlexFlavorElement ffe, FlexTreeItemFlavorElement ftife, FlexListItemFlavorElement flife, FlexGridCellFlavorElement fgcell)
		{
			XmlDoc doc = default(XmlDoc);
			
			// Grid cells, list items and tree items fetch children through their own methods; any
			// other element asks by its RxId.
			bool isFGC = fgcell != null;
			bool isFLI = flife != null;
			bool isFTI = ftife != null;
			
			if (isFGC) {
				doc = fgcell.GetCellItemChildren();
			} else if (isFLI) {
				doc = flife.GetListItemChildren();
			} else if (isFTI) {
				doc = ftife.GetTreeItemChildren();
			} else {
				doc = ffe.InvokeGetChildIds(ffe.RxId);
			}
			if (doc == null)
				return;
			
			// Leaf-like roles and the TextInput, ColorPicker and Label classes get no children. A
			// checkbox is expanded only when its short Flex class is ToggleButton.
			if(state.SourceElement.Role != Role.Button 
			   && (state.SourceElement.Role != Role.CheckBox || ffe.flexClassShort == "ToggleButton") 
			   && state.SourceElement.Role != Role.RadioButton 
			   && state.SourceElement.Role != Role.MenuItem
			   && state.SourceElement.Role != Role.Picture
			   && state.SourceElement.Role != Role.TabPage
			   && state.SourceElement.Role != Role.Grip
			   && ffe.flexClassShort != "TextInput"
			   && ffe.flexClassShort != "ColorPicker"
			   && ffe.flexClassShort != "Label"
			   && doc.Children != null){
				int tabIdx = 0;
				int gridColIdx = 0;
				int gridRowIdx = 0;
				List<FlexFlavorElement> menus = new List<FlexFlavorElement>();
				List<FlexFlavorElement> items = new List<FlexFlavorElement>();
				List<FlexFlavorElement> gridRows = new List<FlexFlavorElement>();
				foreach(XmlNode node in doc.Children){
					if(node.Name == "item"){
						// Nodes whose class contains BaseContentHolder, FlexShape or FlexSprite
						// are dropped. Tab nodes become tab elements with a running tab index.
						if(!node["clazz"].Contains("BaseContentHolder") &&
						   !node["clazz"].Contains("FlexShape") &&
						   !node["clazz"].Contains("FlexSprite") &&
						   !node["clazz"].Contains("mx.controls.tabBarClasses::Tab")){
							FlexFlavorElement elem = new FlexFlavorElement(ffe.Swf, node, ffe.ContainerFlavorElement, ffe.RootContainerFlavorElement);
							// Children of cells, list items and tree items are attached to the
							// root container instead of the item's container.
							if(isFGC || isFLI || isFTI){
								elem.ContainerFlavorElement = ffe.RootContainerFlavorElement;
							}
							// Under a table, plain items go to gridRows, which is added after all
							// other children.
							if (state.SourceElement.Role != Role.Table)
								items.Add(elem);
							else
								gridRows.Add(elem);
						}else if(node["clazz"].Contains("mx.controls.tabBarClasses::Tab")){
							FlexFlavorElement elem = new FlexTabFlavorElement(ffe.Swf, node, ffe.ContainerFlavorElement, tabIdx++, ffe.RootContainerFlavorElement);
							if(isFGC){
								elem.ContainerFlavorElement = ffe.RootContainerFlavorElement;
							}
							items.Add(elem);
						}
					}
					else if (node.Name == "dataitem") {
						// The source role decides what a "dataitem" becomes: a tree item, a menu
						// item, an indexed grid row, or else a list item.
						if (state.SourceElement.Role == Role.Tree)
							items.Add(new FlexTreeItemFlavorElement(ffe.Swf, node, ffe, ffe.RootContainerFlavorElement));
						else if (state.SourceElement.Role == Role.ContextMenu) 
							items.Add(new FlexMenuItemFlavorElement(ffe.Swf, node, ffe, ffe.RootContainerFlavorElement));
						else if (state.SourceElement.Role == Role.Table)
							items.Add(new FlexGridRowFlavorElement(ffe.Swf, node, ffe, gridRowIdx++, ffe.RootContainerFlavorElement));
						else
							items.Add(new FlexListItemFlavorElement(ffe.Swf, node, ffe, ffe.RootContainerFlavorElement));
					}
					else if (node.Name == "colitem"){
						items.Add(new FlexGridColumnFlavorElement(ffe.Swf, node, ffe, gridColIdx++, ffe.RootContainerFlavorElement));
					}
					else if (node.Name == "menu" && !node["clazz"].Contains("FlexSprite")) {
						menus.Add(new FlexFlavorElement(ffe.Swf, node, ffe.ContainerFlavorElement, ffe.RootContainerFlavorElement));
					}
				}
				
				//Order menus by X
				menus.Sort(delegate(FlexFlavorElement a, FlexFlavorElement b) {
				           	return a.ElementRectangle.Left - b.ElementRectangle.Left;
				           });
				
				// Children are added in three groups: menus by ascending left edge, then items,
				// then gridRows, each in document order. For example, menus at Left 120 and 40 are
				// added as 40, then 120.
				foreach (var elem in menus) {
					state.AddElement(elem);
				}
				foreach (var elem in items) {
					state.AddElement(elem);
				}
				foreach (var elem in gridRows) {
					state.AddElement(elem);
				}
			}
		}
	}
}
