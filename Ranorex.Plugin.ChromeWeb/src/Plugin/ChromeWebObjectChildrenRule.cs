using System;
using System.Drawing;
using Ranorex.Core;
using Ranorex.Core.WinApi;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Creates the native child window of embedded object tags in Chrome.
	/// </summary>
	public class ChromeWebObjectChildrenRule : LineageGlueRule
	{
		/// <summary>
		/// Creates a new instance of the <see cref="ChromeWebObjectChildrenRule"/> class.
		/// </summary>
		public ChromeWebObjectChildrenRule()
			: base(
				"chrome_web_object_child_elements",
				"Creates the win32 child element for embedded object tags in Chrome.",
				"chromeweb",
				"win32",
				Action.Create) {
		}

		/// <summary>
		/// Adds the native window below the center of an object tag.
		/// </summary>
		/// <param name="state">Structure that holds incoming and outgoing information for the glue rule execution.</param>
		public override void Execute(GlueRuleExecutionState state) {
			var webElem = state.SourceFlavorElement as ChromeWebFlavorElement;
			if (webElem == null || webElem.Tag != "object")
				return;

			Rectangle screenRect = state.SourceElement.ScreenRectangle;
			Point spotPoint = screenRect.Location + new Size(screenRect.Width / 2, screenRect.Height / 2);
			IntPtr rootHwnd = webElem.ParentDocument.RootHwnd;
			IntPtr foundHwnd = Win32.WindowFromPointEx(spotPoint, rootHwnd);
			if (foundHwnd == IntPtr.Zero)
				foundHwnd = Win32.DeepestDescendantFromPoint(spotPoint, rootHwnd);

			if (foundHwnd != IntPtr.Zero && !Win32Flavor.Instance.IsFilteredWindow(foundHwnd, false))
				state.AddElement(new Win32FlavorElement(foundHwnd));
		}
	}
}
