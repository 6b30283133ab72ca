/*
 * Glue rules that take a web, browser, Qt, WinForms or Win32 element hosting a Flash player and
 * add a top-level Flex object for it in the flex flavor. Each rule builds an invoker suited to its
 * host and asks FlexFlavorElement.InvokeGetRoot for the root XML document through that invoker. It
 * then wraps the document's "item" child in a FlexObjectFlavorElement together with the source
 * element and an invoker. When fetching the root fails, most rules attach a FlexLimitations record
 * to the source element, while the Win32 rule only logs.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using mshtml;
using NLog;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Proxy;
using Ranorex.Core.Utils.Help;
using Ranorex.Core.WinApi;
using Ranorex.Libs.Xml;
using ShockwaveFlashObjects;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Handles IE-hosted Flash in the "web" flavor, either through a local HTML element or through
	/// a remote Trident element proxy.
	/// </summary>
	public sealed class FlexObjectRule : LineageGlueRule
	{
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();

		public FlexObjectRule()
			: base("flex_object", "Creates the default top level flex object.", "web", "flex", Action.Replace)
		{
		}

		/// <summary>
		/// Only object and embed tags are considered. The two source-element casts are independent,
		/// so each branch is tried on its own.
		/// </summary>
		public override void Execute(GlueRuleExecutionState state)
		{
			// the flex object can be retrieved from the IE context
			var flashMshta = state.SourceFlavorElement as WebFlavorElement;
			if (flashMshta != null)
			{
				if (flashMshta.Tag == "object" || flashMshta.Tag == "embed")
				{
					// Non-Edge elements reach the ActiveX control through the DOM, while Edge
					// elements use an EdgeFlashInvoker built from the element itself.
					if (!flashMshta.IsEdge)
					{
						var objElem = flashMshta.HtmlElement as IHTMLObjectElement;
						IShockwaveFlash flash = null;
						if (objElem != null)
						{
							flash = objElem.@object as IShockwaveFlash;
						}
						// If the HTML element is both an object and an embed element, this cast
						// runs last and its result is the one used.
						var embedElem = flashMshta.HtmlElement as IHTMLEmbedElement;
						if (embedElem != null)
						{
							flash = embedElem as IShockwaveFlash;
						}

						if (flash != null)
						{
							try
							{
								// The root is read through one invoker, and a second invoker over
								// the same Flash object is handed to the new element.
								var rootDoc = FlexFlavorElement.InvokeGetRoot(new ComFlashInvoker(flash));
								state.AddElement(new FlexObjectFlavorElement(rootDoc.Child("item"), flashMshta, new ComFlashInvoker(flash)));
							}
							catch (COMException e)
							{
								// Only COM failures are turned into a limitation here; any other
								// exception leaves Execute.
								logger.Warn("FlexPlugin: Failed to get object root (from IE): " + e);
								state.SourceElement.Limitations.Add(FlexLimitations.Create(state.SourceElement));
							}
						}
					}
					else
					{
						try
						{
							var flashInvoker = new EdgeFlashInvoker(flashMshta);
							var rootDoc = FlexFlavorElement.InvokeGetRoot(flashInvoker);
							state.AddElement(new FlexObjectFlavorElement(rootDoc.Child("item"), flashMshta, flashInvoker));
						}
						catch (COMException e)
						{
							logger.Warn("FlexPlugin: Failed to get object root (from Edge): " + e);
							state.SourceElement.Limitations.Add(FlexLimitations.Create(state.SourceElement));
						}
					}
				}
			}

			// the flex object can be retrieved from the IE context
			WebRemoteFlavorElement flashMshta2 = state.SourceFlavorElement as WebRemoteFlavorElement;
			if (flashMshta2 != null)
			{
				if (flashMshta2.Tag == "object" || flashMshta2.Tag == "embed")
				{
					// The remote proxy returns the Flash object for the element reference. A null
					// or non-Flash result skips the element without logging.
					IShockwaveFlash flash = flashMshta2.Proxy.GetFlashProxy(flashMshta2.ElemRef) as IShockwaveFlash;
					if (flash != null)
					{
						try
						{
							var rootDoc = FlexFlavorElement.InvokeGetRoot(new ComFlashInvoker(flash));
							state.AddElement(new FlexObjectFlavorElement(rootDoc.Child("item"), flashMshta2, new ComFlashInvoker(flash)));
						}
						catch (COMException e)
						{
							logger.Warn("FlexPlugin: Failed to get object root (from IE/Trident): " + e);
							state.SourceElement.Limitations.Add(FlexLimitations.Create(state.SourceElement));
						}
					}
				}
			}
		}
	}

	public class FlexChromeObjectRule : LineageGlueRule
	{
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();

		public FlexChromeObjectRule()
			: base("flex_object_chrome", "Creates the default top level flex object (for Chrome).", "chromeweb", "flex", Action.Replace)
		{
		}

		public override void Execute(GlueRuleExecutionState state)
		{
			var chromeElement = state.SourceFlavorElement;
			var tagName = (string)state.SourceElement.GetAttributeValue("tagname");
			if (tagName == "object" || tagName == "embed")
			{
				// The type attribute must equal the Flash MIME type; otherwise the src must
				// contain ".swf" in any letter case. For example, "Intro.SWF?v=2" qualifies, while
				// a missing src does not.
				var isFlash = state.SourceElement.GetAttributeValue("type") as string == "application/x-shockwave-flash";
				if (!isFlash)
				{
					var src = state.SourceElement.GetAttributeValue("src") as string;
					isFlash = src != null && src.ToLowerInvariant().Contains(".swf");
				}
				var chromeFlashInvoker = new ChromeFlashInvoker(chromeElement);
				if (isFlash)
				{
					try
					{
						var rootDoc = FlexFlavorElement.InvokeGetRoot(chromeFlashInvoker);
						state.AddElement(new FlexObjectFlavorElement(rootDoc.Child("item"), chromeElement, chromeFlashInvoker));
					}
					catch (Exception e)
					{
						// Any exception, not only a COM one, becomes the Chrome-specific
						// limitation. The lambda delays building the log text until a warning is
						// actually written.
						logger.Warn(() => "FlexPlugin: Failed to get object root (from Chrome): " + e);
						state.SourceElement.Limitations.Add(FlexLimitations.CreateForChrome(state.SourceElement));
					}
				}
			}
		}
	}

	public class FlexFirefoxObjectRule : LineageGlueRule
	{
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();

		public FlexFirefoxObjectRule()
			: base("flex_object_moz", "Creates the default top level flex object (for Firefox).", "firefoxweb", "flex", Action.Replace)
		{
		}

		public override void Execute(GlueRuleExecutionState state)
		{
			var firefoxElement = state.SourceFlavorElement as IFirefoxFlashInvokable;
			// Requires both the firefoxweb flavor name and a source that implements the Firefox
			// Flash interface.
			if (state.SourceFlavorElement.FlavorName == "firefoxweb" && firefoxElement != null)
			{
				if (firefoxElement.Tag == "object" || firefoxElement.Tag == "embed")
				{
					var isFlash = state.SourceElement.GetAttributeValue("type") as string == "application/x-shockwave-flash";
					if (!isFlash)
					{
						var src = state.SourceElement.GetAttributeValue("src") as string;
						isFlash = src != null && src.ToLowerInvariant().Contains(".swf");
					}
					var firefoxInvoker = new FirefoxFlashInvoker(firefoxElement as FirefoxWebFlavorElement);
					if (isFlash)
					{
						try
						{
							var rootDoc = FlexFlavorElement.InvokeGetRoot(firefoxInvoker);
							state.AddElement(new FlexObjectFlavorElement(rootDoc.Child("item"), (FlavorElement)firefoxElement, firefoxInvoker));
						}
						catch (Exception e)
						{
							logger.Warn("FlexPlugin: Failed to get object root (from Firefox): " + e);
							state.SourceElement.Limitations.Add(FlexLimitations.Create(state.SourceElement));
						}
					}
				}
			}
		}
	}

	public class FlexQtWebkitObjectRule : LineageGlueRule
	{
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();

		public FlexQtWebkitObjectRule()
			: base("flex_object_qt", "Creates the default top level flex object (for QtWebkit).", "qtweb", "flex", Action.Replace)
		{
		}

		/// <summary>
		/// Uses the same Flash detection as the Chrome rule and reuses ChromeFlashInvoker for the
		/// QtWebkit element. Failures get the general limitation rather than the Chrome one.
		/// </summary>
		public override void Execute(GlueRuleExecutionState state)
		{
			var qtElement = state.SourceFlavorElement;
			var tagName = (string)state.SourceElement.GetAttributeValue("tagname");
			if (tagName == "object" || tagName == "embed")
			{
				var isFlash = state.SourceElement.GetAttributeValue("type") as string == "application/x-shockwave-flash";
				if (!isFlash)
				{
					var src = state.SourceElement.GetAttributeValue("src") as string;
					isFlash = src != null && src.ToLowerInvariant().Contains(".swf");
				}
				var qtInvoker = new ChromeFlashInvoker(qtElement);
				if (isFlash)
				{
					try
					{
						var rootDoc = FlexFlavorElement.InvokeGetRoot(qtInvoker);
						state.AddElement(new FlexObjectFlavorElement(rootDoc.Child("item"), qtElement, qtInvoker));
					}
					catch (Exception e)
					{
						logger.Warn("FlexPlugin: Failed to get object root (from Chrome): " + e);
						state.SourceElement.Limitations.Add(FlexLimitations.Create(state.SourceElement));
					}
				}
			}
		}
	}

	public class FlexQtAxHostObjectRule : LineageGlueRule
	{
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();

		public FlexQtAxHostObjectRule()
			: base("flex_object_qt_axhost", "Creates the default top level flex object (for QAxWidget hosted flash).", "qt", "flex", Action.Replace)
		{
		}

		public override void Execute(GlueRuleExecutionState state)
		{
			// Only elements whose role is Unknown are probed for a hosted ActiveX control.
			if (state.SourceElement.Role != Role.Unknown)
				return;
			FlavorElement qtElement = state.SourceFlavorElement;
			// The "_qtaxhost" attribute yields a remote object for the hosted control. A non-null
			// "Movie" property is taken as the sign that the control is a Flash player.
			RemoteObject qtProxyObject = state.SourceElement.GetAttributeValue("_qtaxhost") as RemoteObject;
			if (qtProxyObject != null)
			{
				bool isFlash = qtProxyObject.Get("Movie") != null;
				QtAxFlashInvoker qtInvoker = new QtAxFlashInvoker(qtProxyObject);
				if (isFlash)
				{
					try
					{
						XmlDoc rootDoc = FlexFlavorElement.InvokeGetRoot(qtInvoker);
						state.AddElement(new FlexObjectFlavorElement(rootDoc.Child("item"), qtElement, qtInvoker));
					}
					catch (Exception e)
					{
						logger.Warn("FlexPlugin: Failed to get object root (from QtAx): " + e);
						state.SourceElement.Limitations.Add(FlexLimitations.Create(state.SourceElement));
					}
				}
			}
		}
	}

	public class FlexWinFormsObjectRule : LineageGlueRule
	{
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();

		public FlexWinFormsObjectRule()
			: base("flex_winforms_object", "Creates the default top level flex object.", WinFormsConstants.FlavorName, "flex", Action.Replace)
		{
		}

		public override void Execute(GlueRuleExecutionState state)
		{
			var winFormsFlavorElement = state.SourceFlavorElement as WinFormsFlavorElement;
			if (winFormsFlavorElement != null)
			{
				// Only the Flash ActiveX window class is handled.
				if (winFormsFlavorElement.ClassName == "MacromediaFlashPlayerActiveX")
				{
					//get the flash com object proxy from the winforms flavor element
					//need winform invoker because state.SourceFlavorElement object lifetime is too short
					var result = winFormsFlavorElement.InvokeRemotely(
						(ctrl, inputData) =>
						{
							// Returns a cached reference to the control's ActiveX object, or null
							// when the control is not an AxHost or its OCX is not a Flash player.
							var axHost = ctrl as AxHost;
							if (axHost != null)
							{
								var flash = axHost.GetOcx() as IShockwaveFlash;
								if (flash != null)
								{
									return RefCache.GetReference(flash);
								}
							}
							return null;
						}, null);

					// A null result adds nothing and records no limitation.
					if (result != null)
					{
						try
						{
							var rootDoc = FlexFlavorElement.InvokeGetRoot(new WinFormsFlashInvoker(winFormsFlavorElement, (RemoteRef)result));
							state.AddElement(new FlexObjectFlavorElement(rootDoc.Child("item"), winFormsFlavorElement, new WinFormsFlashInvoker(winFormsFlavorElement, (RemoteRef)result)));
						}
						catch (COMException e)
						{
							logger.Warn("FlexPlugin: Failed to get object root (from Winforms): " + e);
							state.SourceElement.Limitations.Add(FlexLimitations.Create(state.SourceElement));
						}
					}
				}
			}
		}
	}

	public class FlexWin32ObjectRule : LineageGlueRule
	{
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();

		public FlexWin32ObjectRule()
			: base("flex_win32", "Creates the default top level flex object.", "win32", "flex", Action.Replace)
		{
		}

		public override void Execute(GlueRuleExecutionState state)
		{
			//get the flash com object proxy from the win32 flavor element
			Win32FlavorElement win32FlavorElement = state.SourceFlavorElement.AsEquivalentWin32FlavorElement();
			if (win32FlavorElement != null)
			{
				if (win32FlavorElement.ClassName == "MacromediaFlashPlayerActiveX")
				{
					// The native object model is requested from the Flash window's parent rather
					// than from the Flash window itself, and the result is then cast to
					// IShockwaveFlash.
					object result = Msaa.AccessibleObjectFromWindow(
							Win32.GetAncestor(((Win32FlavorElement)win32FlavorElement).Handle, Win32.GetAncestorFlag.GetParent),
							Msaa.ObjectId.NativeOM);

					if (result != null)
					{
						try
						{
							var flash = (IShockwaveFlash)result;
							// Unlike the IE path, the invoker here also receives the Flash window
							// handle.
							var rootDoc = FlexFlavorElement.InvokeGetRoot(new ComFlashInvoker(flash, ((Win32FlavorElement)win32FlavorElement).Handle));
							state.AddElement(new FlexObjectFlavorElement(rootDoc.Child("item"), win32FlavorElement, new ComFlashInvoker(flash, ((Win32FlavorElement)win32FlavorElement).Handle)));
						}
						catch (COMException e)
						{
							// A failure here is only logged; no limitation is added to the
							// element.
							logger.Warn(() => "Failed flash win32 to get object root (from MSAA NATIVE_OM): " + e);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Builds the limitation records attached when Flex instrumentation cannot be reached. Both
	/// records share one name and technology, and each is set to be written to the report once.
	/// </summary>
	static class FlexLimitations
	{
		private static readonly string LIMITATION_NAME = "FlexInstrument";
		private static readonly string LIMITATION_TECHNOLOGY = "Flash/Flex";
		/// <summary>
		/// The general message inserts the technology name into a shared resource template.
		/// </summary>
		private static readonly string LIMITATION_MESSAGE = string.Format(CoreResourcesLimitationWarnings.InstrumentationLimitationFlashFlex, LIMITATION_TECHNOLOGY);
		private static readonly string LIMITATION_MESSAGE_CHROME = CoreResourcesLimitationWarnings.FlashFlexChromeLimitation;

		/// <summary>
		/// Used by every rule except the Chrome one. Unlike CreateForChrome, it links the "flex"
		/// wizard and uses a different help keyword.
		/// </summary>
		public static TechnologyLimitation Create(IElement element)
		{
			return TechnologyLimitation.Build(LIMITATION_NAME, LIMITATION_TECHNOLOGY, LIMITATION_MESSAGE)
				.WizardInfo("flex")
				.Help(HelpKeywords.LimitationAdobeTesting)
				.MaybeProcessInfo(element)
				.LogToReport(TechnologyLimitation.LogToReportOption.Once)
				.Create();
		}

		/// <summary>
		/// Chrome failures get their own message and help keyword, with no wizard link.
		/// </summary>
		public static TechnologyLimitation CreateForChrome(IElement element)
		{
			return TechnologyLimitation.Build(LIMITATION_NAME, LIMITATION_TECHNOLOGY, LIMITATION_MESSAGE_CHROME)
				.Help(HelpKeywords.LimitationFlashFlexTesting)
				.MaybeProcessInfo(element)
				.LogToReport(TechnologyLimitation.LogToReportOption.Once)
				.Create();
		}
	}
}
