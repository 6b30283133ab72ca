/*
 * Represents an AIR application window as a Flex flavor element that lays the Flex UI tree,
 * reached through the IFlashInvoker, over a native Win32 window element. Geometry, visibility,
 * actions and attribute writes go to the wrapped native window. Only the "appid" and "type"
 * attributes are read from the Flash side, by calling functions through the invoker.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;
using Ranorex.Libs.Xml;
namespace Ranorex.Plugin
{
	/// <summary>
	/// Description of AirWindowFlavorElement.
	/// </summary>
	public class AirWindowFlavorElement : FlexFlavorElement
	{
		private readonly Win32FlavorElement nativeWindow;

		/// <summary>
		/// The native window fills both base arguments that FlexChildrenRule fills with the
		/// container and the root container.
		/// </summary>
		internal AirWindowFlavorElement(Win32FlavorElement nativeWindow, XmlNode uiNode, IFlashInvoker swf) :
			base(swf, uiNode, nativeWindow, nativeWindow)
		{
			this.nativeWindow = nativeWindow;
		}

		public Win32FlavorElement Win32FlavorElement { get { return nativeWindow; }}

		public override bool Valid
		{
			get
			{
				// A dead native window ends the check before any call to the Flash side. Otherwise
				// the window counts as valid only while the app id call returns non-null and does
				// not throw.
				if (!nativeWindow.Valid)
					return false;
				try
				{
					return swf.CallFunction(BuildInvokeString("RxGetAirWindowAppId", "")) != null;
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		public override Rectangle ElementRectangle
		{
			get { return nativeWindow.ElementRectangle; }
		}

		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			role = Role.Form;
			capabilities = new[] { "airwindow", "nativewindow" };
			preferredCap = "form";
		}

		public override bool EnsureVisible()
		{
			return nativeWindow.EnsureVisible();
		}

		public override object GetAttributeValue(Element element, string name)
		{
			switch (name)
			{
				case "appid":
					return swf.CallFunction(BuildInvokeString("RxGetAirWindowAppId", ""));
				case "type":
					return swf.CallFunction(BuildInvokeString("RxGetAirWindowType", ""));
				default:
					return nativeWindow.GetAttributeValue(element, name);
			}
		}

		/// <summary>
		/// Lets this element stand in for any flavor element whose equivalent Win32 element has the
		/// same window handle.
		/// </summary>
		public override bool CanReplace(FlavorElement elem)
		{
			var e = elem.AsEquivalentWin32FlavorElement();
			return e != null && nativeWindow.Handle == e.Handle;
		}

		public override object InvokeAction(Element element, string name, object[] args)
		{
			return nativeWindow.InvokeAction(element, name, args);
		}

		public override void SetAttributeValue(Element element, string name, object value)
		{
			nativeWindow.SetAttributeValue(element, name, value);
		}

		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
		{
			// An empty lineage with SearchAll means point lookups under this window are not
			// narrowed here.
			refineMode = FindRefineMode.SearchAll;
			//nothing to do here
			return new LinkedList<FlavorElement>();
		}

		/// <summary>
		/// Every local point counts as a hit.
		/// </summary>
		protected internal override bool HitTest(Point localPoint)
		{
			return true;
		}
	}
}
