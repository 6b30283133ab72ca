using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Creates the child elements of Chrome documents, elements and frames from the browser's DOM.
	/// </summary>
	public class ChromeWebChildrenRule : LineageGlueRule
	{
		/// <summary>
		/// Creates a new instance of the <see cref="ChromeWebChildrenRule"/> class.
		/// </summary>
		public ChromeWebChildrenRule()
			: base(
				"chrome_web_child_elements",
				"Creates the default child elements in the Chrome DOM.",
				"chromeweb",
				"chromeweb",
				Action.Create) {
		}

		/// <summary>
		/// Adds the children of the document, element or frame.
		/// </summary>
		/// <param name="state">Structure that holds incoming and outgoing information for the glue rule execution.</param>
		public override void Execute(GlueRuleExecutionState state) {
			var docElem = state.SourceFlavorElement as ChromeWebDocumentFlavorElement;
			if (docElem != null) {
				var children = docElem.Proxy.GetDocumentChildren(docElem.CalcWindowId(), docElem.TabId, 0);
				if (children != null)
					foreach (var child in children)
						state.AddElement(new ChromeWebFlavorElement(docElem, null, null, child, null));
			}

			var webElem = state.SourceFlavorElement as ChromeWebFlavorElement;
			if (webElem != null) {
				var proxy = webElem.ParentDocument.Proxy;
				if (!webElem.IsFrameElement) {
					var children = proxy.GetElementChildren(webElem.ElemId);
					if (children != null)
						foreach (var childRef in children)
							state.AddElement(new ChromeWebFlavorElement(webElem.ParentDocument, webElem, webElem.ParentFrameElement, childRef.Ref, childRef.TagName));
				} else {
					var children = webElem.FrameElementFrameId == NpPtr.BlankFrameId ?
						proxy.GetFrameElementChildren(webElem.ElemId) :
						proxy.GetDocumentChildren(webElem.ElemId.WndId, webElem.ElemId.TabId, webElem.FrameElementFrameId);
					if (children != null)
						foreach (var child in children)
							state.AddElement(new ChromeWebFlavorElement(webElem.ParentDocument, null, webElem, child, null));
				}
			}
		}
	}
}
