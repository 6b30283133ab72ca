/*
 * Names that the JavaFX elements send to the agent: one JavaFX class name, Java method names, and
 * the agent's special property names. Some constants share the same text, such as "getText" and
 * "isSelected". In those cases the member name tells the call site what it is calling, while the
 * agent receives the same method name.
 */
namespace Ranorex.Plugin
{
	/// <summary>
	/// Names the JavaFX elements send to the agent: JavaFX classes, methods of the JavaFX API and
	/// the agent's special properties.
	/// </summary>
	internal static class FxFlavor
	{
		internal const string Label = "javafx.scene.control.Label";

		/// <summary>
		/// Method_GetText and Method_Label_GetText are both "getText"; changing one does not change
		/// the other.
		/// </summary>
		internal const string Method_GetText = "getText";
		internal const string Method_Label_GetText = "getText";
		internal const string Method_Object_ToString = "toString";

		internal const string Method_SelectionModel_GetSelectedIndices = "getSelectedIndices";
		/// <summary>
		/// Both constants send "isSelected"; the agent sees the same name, and any difference lies
		/// only in the arguments the caller passes.
		/// </summary>
		internal const string Method_SelectionModel_IsSelected = "isSelected";
		internal const string Method_SelectionModel_IsSelectedXY = "isSelected";

		internal const string Method_TreeView_GetValue = "getValue";

		internal const string Method_VirtualList_GetItem = "getItem";
		internal const string Method_VirtualList_GetRow = "getRow";
		internal const string Method_VirtualList_GetSelectionModel = "getSelectionModel";
		internal const string Method_VirtualList_GetTreeItem = "getTreeItem";
		internal const string Method_VirtualList_ScrollTo = "scrollTo";
		internal const string Method_VirtualList_SelectionModel_Select = "select";

		/// <summary>
		/// Method names for web view and document access, sent as plain names with no signature.
		/// </summary>
		internal const string Method_WebView_ExecuteScript = "executeScript";
		internal const string Method_WebView_GetDocument = "getDocument";
		internal const string Method_WebView_GetLocation = "getLocation";
		internal const string Method_WebView_GetTitle = "getTitle";
		internal const string Method_Document_GetReadyState = "getReadyState";

		/// <summary>
		/// These are lower-case special property names, not Java methods.
		/// </summary>
		internal const string Property_Styleclass = "styleclass";
		internal const string Property_Valid = "valid";
	}
}
