using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// A DOM node of a web document shown by an embedded Chromium framework.
	/// </summary>
	public class CefWebElement : Adapter
	{
		protected CefWebElement()
		{
		}

		public CefWebElement(Element element) : base(element)
		{
		}

		/// <summary>The id of the tab on the application's debug port.</summary>
		public virtual string CefTabId
		{
			get { return GetAttributeValue<string>("ceftabid"); }
		}

		/// <summary>The id of the DOM node in its tab.</summary>
		public virtual long CefNodeId
		{
			get { return GetAttributeValue<long>("cefnodeid"); }
		}

		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "cefwebelement" }; }
		}
	}
}
