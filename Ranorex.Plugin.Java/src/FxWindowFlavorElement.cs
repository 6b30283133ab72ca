using System.Drawing;
using System.Collections.Generic;
using Accessibility;
using Ranorex.Core;
using Ranorex.Core.WinApi;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Implements access to JavaFX native windows.
	/// </summary>
	public class FxWindowFlavorElement : FxFlavorElement, IWin32FlavorElementEquivalent
	{
        #region Constructors
		/// <summary>
		/// The lineage is attached to the wrapper before the base constructor reads it into
		/// clazzes.
		/// </summary>
		internal FxWindowFlavorElement(JavaObjectWrapper jow, string[] clazzes, Win32FlavorElement nativeWindow)
            : base(jow.WithLineage(clazzes), nativeWindow, nativeWindow)
		{
            Win32FlavorElement = nativeWindow;
		}
        #endregion

        #region IWin32FlavorElementEquivalent Implementation
        /// <summary>
        /// Gets the equivalent Win32-FlavorElement.
        /// </summary>
        public Win32FlavorElement Win32FlavorElement { get; }
        #endregion

        #region FlavorElement overrides
		/// <summary>
		/// State and geometry come from the native window, not from the Java object.
		/// </summary>
		public override bool Enabled => Win32FlavorElement.Enabled;

		public override bool Visible => Win32FlavorElement.Visible;

		public override bool Valid => Win32FlavorElement.Valid;

		public override Rectangle ElementRectangle => Win32FlavorElement.ElementRectangle;
        #endregion

        #region Own Members
		/// <summary>
		/// Client area in screen coordinates, read from the native window handle.
		/// </summary>
		internal Rectangle ClientScreenRectangle => Win32.GetClientScreenRectangle(Win32FlavorElement.Handle);
        #endregion

        #region FlavorElement overrides

        /// <summary>Called to retrieve the element's capabilities.</summary>
        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			// Only the mapped class is used for the context-menu check; tooltip and popup checks
			// test the Java class directly, in that order, so a Tooltip wins over the more general
			// PopupWindow.
			MapClassToRole(clazzes, out mappedClazz);

			role = Role.Form;
			if (mappedClazz == "javafx.scene.control.ContextMenu")
				role = Role.ContextMenu;
			else if (jow.IsClass("javafx.scene.control.Tooltip"))
				role = Role.ToolTip;
			else if (jow.IsClass("javafx.stage.PopupWindow"))
				role = Role.Container;

			capabilities = new string[] { "javaelement", "nativewindow" };
			preferredCap = null;
		}

		/// <summary>
		/// Called if clicking on the element requires the element to be visible, the implementation must attempt
		/// to make the element visible and return true or return false, if it can't.
		/// </summary>
		/// <returns>True if the function succeeded in making the element visible. False otherwise.</returns>
		/// <remarks>This is forwarded to the native window.</remarks>
		public override bool EnsureVisible()
		{
			return Win32FlavorElement.EnsureVisible();
		}

        #region Attributes

		/// <summary>
		/// Order matters: title, appicon, active and state always go to Win32, "name" always to
		/// Java, and anything else tries the native window before Java.
		/// </summary>
		public override object GetAttributeValue(Element element, string name)
		{
			//forward the title to the Win32 implementation
			if (name == "title")
				return Win32FlavorElement.GetAttributeValue(element, name);

			//forward some attributes to the Win32 implementation
			if (name == "appicon" || name == "active" || name == "state")
				return Win32FlavorElement.GetAttributeValue(element, name);

			//java impl. is preferred
			if (name == "name")
				return base.GetAttributeValue(element, name);

			//try native GetAttributeValue
			object val;
			if (Win32FlavorElement.NativeWindowGetAttributeValue(element, name, out val))
				return val;

			//use java impl
			return base.GetAttributeValue(element, name);
		}

		/// <summary>
		/// Elements are interchangeable when they resolve to the same native window handle.
		/// </summary>
		public override bool CanReplace(FlavorElement elem)
		{
			var f = elem.AsEquivalentWin32FlavorElement();
			return f != null && Win32FlavorElement.Handle == f.Handle;
		}
        #endregion

        #region Actions

		public override object InvokeAction(Element element, string name, object[] args)
		{
			// Window management actions always go to the native window; other actions try it
			// before falling back to Java.
			if (name == "activate" || name == "close" || name == "move" || name == "resize")
				return Win32FlavorElement.InvokeAction(element, name, args);

			//try native InvokeAction
			object res;
			if (Win32FlavorElement.NativeWindowInvokeAction(element, name, args, out res))
				return res;

			//use java impl
			return base.InvokeAction(element, name, args);
		}
        #endregion

        #region Attributes

		/// <summary>
		/// "state" is forced to Win32; other attributes try the native window first.
		/// </summary>
		public override void SetAttributeValue(Element element, string name, object value)
		{
			//forward some attributes to Win32 impl
			if (name == "state")
			{
				Win32FlavorElement.SetAttributeValue(element, name, value);
				return;
			}

			//try native SetAttributeValue
			if (Win32FlavorElement.NativeWindowSetAttributeValue(element, name, value))
				return;

			//use java impl
			base.SetAttributeValue(element, name, value);
		}
        #endregion

		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
		{
			refineMode = FindRefineMode.SearchAll;
			return null;
		}
        #endregion

        #region Debugging support
		protected override object[] GetRuntimeTokenValues()
		{
			// The window handle identifies the element in runtime tokens.
			return new object[] { "javawindow", Win32FlavorElement.Handle };
		}
        #endregion
	}
}
