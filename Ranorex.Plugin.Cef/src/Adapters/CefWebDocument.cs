using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// A web document shown by a Chromium framework embedded in an application (a tab of its
	/// debug port).
	/// </summary>
	public class CefWebDocument : Adapter
	{
		protected CefWebDocument()
		{
		}

		public CefWebDocument(Element element) : base(element)
		{
		}

		/// <summary>The id of the tab on the application's debug port.</summary>
		public virtual string CefTabId
		{
			get { return GetAttributeValue<string>("ceftabid"); }
		}

		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "cefwebdocument" }; }
		}
	}
}
