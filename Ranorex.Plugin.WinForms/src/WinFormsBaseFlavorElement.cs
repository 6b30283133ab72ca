using System;
using Ranorex;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Flavor element of .NET Windows Forms cap definitions.
	/// </summary>
	public class WinFormsBaseFlavorElement : Win32FlavorElement
	{
		/// <summary>
		/// Create a <see cref="WinFormsBaseFlavorElement"/> instance.
		/// </summary>
		/// <param name="handle">Handle of the element.</param>
		protected WinFormsBaseFlavorElement(IntPtr handle) : this(handle, WinFormsFlavor.name)
		{
		}

		/// <summary>
		/// Lets derived elements register under another flavor name while keeping the handle-based
		/// behaviour of this class.
		/// </summary>
		protected WinFormsBaseFlavorElement(IntPtr handle, string flavorName) : base(handle, flavorName)
		{
		}

		/// <summary>
		/// Returns whether the given flavor element is replaceable.
		/// </summary>
		/// <param name="flavorElem">The current flavor element.</param>
		/// <returns>True if they match.</returns>
		public override bool CanReplace(FlavorElement flavorElem)
		{
			// Replacement is decided by window handle alone. Any flavor element with a Win32
			// equivalent on the same handle is replaceable, whatever its flavor.
			var win32Elem = flavorElem.AsEquivalentWin32FlavorElement();
			if (win32Elem != null && win32Elem.Handle == Handle)
				return true;
			return false;
		}

		/// <summary>
		/// Retrieves the .NET Common Controls capability names
		/// for the specified element.
		/// </summary>
		/// <param name="parent">The parent of the element for which to retrieve the list of capability names.</param>
		/// <param name="role">Output: The role of the element.</param>
		/// <param name="capabilities">Output: An array of capability names.</param>
		/// <param name="preferredCap">Output: The preferred capability name to use.</param>
		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities,
			out string preferredCap)
		{
			base.GetElementCapabilities(parent, out role, out capabilities, out preferredCap);

			// The base list is filled first, then the array grows by one and the WinForms 1.1
			// capability always goes in the last slot.
			Array.Resize(ref capabilities, capabilities.Length + 1);
			capabilities[capabilities.Length - 1] = WinFormsPlugin.WinForms11CapabilityName;
		}

		/// <summary>
		/// Returns an attribute value for the given element.
		/// </summary>
		/// <param name="element">The current element.</param>
		/// <param name="name">A name.</param>
		/// <returns>The attribute value or null.</returns>
		public override object GetAttributeValue(Element element, string name)
		{
			if (name == "controlname")
			{
				// The control name is queried on every call, and the limitation from that query is
				// recorded on the element.
				TechnologyLimitation limitation;
				var result = GetControlNameByWindowMessage(out limitation);
				element.Limitations.Add(limitation);
				return result;
			}
				
			return base.GetAttributeValue(element, name);
		}

		protected static WinFormsBaseFlavorElement FromHandle(IntPtr handle,
			out TechnologyLimitation limitation)
		{
			// An element is returned only when a control name can be read, so a window that gives
			// no name yields null. The limitation is set in both cases.
			var element = new WinFormsBaseFlavorElement(handle);
			if (element.GetControlNameByWindowMessage(out limitation) != null)
				return element;
			return null;
		}

		/// <summary>
		///  Returns null for an empty string, otherwise the given value.
		/// </summary>
		protected static string ReplaceEmptyString(string value)
		{
			// Only the exact empty string is mapped. Whitespace strings stay as they are, and null
			// passes through.
			if (value == string.Empty)
				value = null;
			return value;
		}

		protected override object[] GetRuntimeTokenValues()
		{
			// The handle plus the fixed "winformsbase" tag identify this element at runtime.
			return new object[]{ Handle, "winformsbase" };
		}

		/// <summary>
		/// The .NET Windows Forms control name.
		/// </summary>
		protected string GetControlNameByWindowMessage(out TechnologyLimitation limitation)
		{
			IntPtr handle = this.Handle;

			return CommonControlsFactory.Create(handle, out limitation)
				.GetControlName(handle);
		}
	}
}
