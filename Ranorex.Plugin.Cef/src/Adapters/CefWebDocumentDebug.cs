/*
 * Exposes the debug actions of a Chromium web document as typed methods. Each method invokes the
 * named action on the underlying element and returns its reply, cast to bool for the mapping,
 * search and endpoint actions.
 */
using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// The debugging actions of an embedded Chromium web document: its tab-to-window mapping and
	/// debugger client.
	/// </summary>
	public class CefWebDocumentDebug : Adapter
	{
		protected CefWebDocumentDebug()
		{
		}

		public CefWebDocumentDebug(Element element) : base(element)
		{
		}

		/// <summary>
		/// The cast assumes a bool reply. The document element gives true only when the matching
		/// tab proxy call succeeded.
		/// </summary>
		public virtual bool ResetCachedTabWindowMapping()
		{
			return (bool)Element.InvokeAction("resetcachedtabwindowmapping");
		}

		public virtual bool ResetTabWindowMappingStrategy()
		{
			return (bool)Element.InvokeAction("resettabwindowmappingstrategy");
		}

		public virtual bool SetTabWindowMappingStrategyToScreenshotOnly()
		{
			return (bool)Element.InvokeAction("settabwindowmappingstrategytoscreenshotonly");
		}

		public virtual bool RestartDebuggerClientTcpTableSearch()
		{
			return (bool)Element.InvokeAction("restartdebuggerclienttcptablesearch");
		}

		public virtual bool ReverseKnownEndpoints()
		{
			return (bool)Element.InvokeAction("reverseknownendpoints");
		}

		/// <summary>
		/// On failure this returns the error object instead of throwing, so callers must check what
		/// they got back.
		/// </summary>
		public virtual object GetDebuggerClientState()
		{
			return Element.InvokeAction("getdebuggerclientstate");
		}

		/// <summary>
		/// The document element offers this capability only when
		/// plugins.cef.EnableCefDebugCapability is true.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "cefwebdocumentdebug" }; }
		}
	}
}
