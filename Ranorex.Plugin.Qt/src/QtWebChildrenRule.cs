/*
 * Glue rule that expands a qtweb element into its qtweb children, asking the WebKit proxy for
 * child ids and wrapping each one in a QtWebFlavorElement that is added to the execution state. A
 * document source is expanded from its top level, an ordinary element through GetElementChildren,
 * and a frame element through GetFrameElementChildren. A source of neither type adds nothing, and
 * a null child list from the proxy also adds nothing.
 */
using Ranorex.Core;
using Ranorex.QtInjector;
using System;

namespace Ranorex.Plugin
{
	public class QtWebChildrenRule : LineageGlueRule
	{
		public QtWebChildrenRule()
			: base("qt_web_child_elements", "Creates the default child elements in the Qt WebKit DOM.", "qtweb", "qtweb", Action.Create)
		{
		}

		public override void Execute(GlueRuleExecutionState state)
		{
			QtWebDocumentFlavorElement docFlavorElem;
			QtWebFlavorElement webFlavorElem;

			//try to create html element flavor elements for document
			docFlavorElem = state.SourceFlavorElement as QtWebDocumentFlavorElement;
			if (docFlavorElem != null)
			{
				var childs = docFlavorElem.WebKitProxy.GetDocumentChildren(docFlavorElem.WebViewId);

				if(childs != null) 
				{
					foreach(var child in childs)
					{
						// Top-level document children get no parent element, no frame and no tag;
						// they hang directly under the document.
						var elem = new QtWebFlavorElement(docFlavorElem, null, null, child, null);
						state.AddElement(elem);
					}
				}
			}

			//try to create html element flavor elements for sub dom
			webFlavorElem = state.SourceFlavorElement as QtWebFlavorElement;
			if (webFlavorElem != null)
			{
				if (!webFlavorElem.IsFrameElement)
				{
					var childs = webFlavorElem.ParentDocument.WebKitProxy.GetElementChildren(webFlavorElem.ElemId);

					if (childs != null)
					{
						foreach (var child in childs)
						{
							// Ordinary children keep the source's frame, take the source as parent
							// element and reuse the tag returned with each child id.
							state.AddElement(new QtWebFlavorElement(webFlavorElem.ParentDocument, webFlavorElem, webFlavorElem.ParentFrameElement, child.ElemId, child.Tag));
						}
					}
				}
				else
				{
					// A frame's children start a new chain: they have no parent element, and the
					// frame itself is passed as their frame.
					var childs = webFlavorElem.ParentDocument.WebKitProxy.GetFrameElementChildren(webFlavorElem.ElemId);

					if (childs != null)
					{
						foreach (var child in childs)
						{
							state.AddElement(new QtWebFlavorElement(webFlavorElem.ParentDocument, null, webFlavorElem, child, null));
						}
					}
				}
			}
		}
	}
}
