 /*
  * Wraps a UIA automation element that belongs to a native window and pairs it with the Win32
  * flavor element for the same window. Attribute reads, writes and action calls go first to the
  * Win32 element's native-window handlers and fall back to the UIA base only when those report no
  * match. The element is its own top-level ancestor, adds the native window capability to the base
  * capabilities, and returns its Win32 element as the helper.
  */
 using System;
 using System.Collections.Generic;
 using System.Drawing.Imaging;
 using System.Linq;
 using System.Windows.Automation;
 using Ranorex.Core;
 using Ranorex.Core.Testing;
 using Ranorex.Core.WinApi;
 using Ranorex.Plugin.WinApp.Interop;
 
 namespace Ranorex.Plugin
 {
 	public class UiaWindowFlavorElement : UiaFlavorElement
 	{
		/// <summary>
		/// Set once in the constructor; the overrides below dereference it without a null check.
		/// </summary>
		readonly Win32FlavorElement win32FlavorElement;
		
		
		/// <summary>
		/// Creates a UiaWindowFlavorElement.
		/// </summary>
		public UiaWindowFlavorElement(AutomationElement uiElement, Win32FlavorElement win32FlavorElement)
			: base(uiElement, null)
		{
			this.win32FlavorElement = win32FlavorElement;
			// The base constructor gets null for the parent, and this window becomes the root of
			// its own ancestry.
			TopLevelAncestor = this;
		}
		
		// For internal use only.
		internal Win32FlavorElement Win32FlavorElement
		{ get { return this.win32FlavorElement; } }
		

		/// <summary>
		/// Min number of path attributes required to move from this element's screenmap to the child one. Overwrite this property in order to specify a custom value. Default is 0.
		/// Note: If WPF element, this value is set to 3.
		/// </summary>
		protected internal override int MinPathAttributes
		{
			get
			{
				var wpfTree = UiaConfiguration.WpfApplicationTrees;
				// Returns 3 only for a WPF framework under one of the four listed tree selections;
				// for example, a WPF window under WpfPreferred gives 3, while a non-WPF window or
				// any other selection gives 0.
				if(FrameworkId == "WPF" && (wpfTree == WpfTreeSelection.WpfPreferred || wpfTree == WpfTreeSelection.UiaPreferred
					|| wpfTree == WpfTreeSelection.WpfImprovedPreferred || wpfTree == WpfTreeSelection.UiaPreferred_WithWpfImproved))
					return 3;
				return 0;
			}
		}

		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			base.GetElementCapabilities(parent, out role, out capabilities, out preferredCap);
			
			//added native window capability
			var newCapabilities = new string[capabilities.Length + 1];
			capabilities.CopyTo(newCapabilities, 0);
			newCapabilities[newCapabilities.Length - 1] = UiaPlugin.NativeWindowCapabilityName;
			capabilities = newCapabilities;
		}

		public override object GetAttributeValue(Element element, string name)
		{
			object result;
			// A false return means the Win32 side did not handle this name, so the UIA base
			// supplies the value.
			if(!win32FlavorElement.NativeWindowGetAttributeValue(element, name, out result))
				result = base.GetAttributeValue(element, name);
			
			return result;
		}
		
		public override void SetAttributeValue(Element element, string name, object value)
		{
			if(win32FlavorElement.NativeWindowSetAttributeValue(element, name, value)) return;
			
			base.SetAttributeValue(element, name, value);
		}
		
		public override object InvokeAction(Element element, string name, object[] args)
		{
			object result;
			if(win32FlavorElement.NativeWindowInvokeAction(element, name, args, out result))
				return result;
			
			return base.InvokeAction(element, name, args);
		}
		
		internal override FlavorElement CreateWin32HelperImpl()
		{
			return win32FlavorElement;
		}
		
		internal virtual void EnsureNotBlocking()
		{
			var handle = win32FlavorElement.Handle;
			// Throws with the handle in hexadecimal, so a handle of 0x1A2B reads "(0x1A2B)" in the
			// message.
			if(!Win32.IsWindowProcessingMessages(win32FlavorElement.Handle))
				throw new Ranorex.ApplicationNotRespondingException("Associated window (0x" + handle.ToString("X") + ") is not processing messages.");
		}
 	}
 }
