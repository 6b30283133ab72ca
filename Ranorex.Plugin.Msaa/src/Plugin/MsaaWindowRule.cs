using System;
using System.Windows.Forms;
using Accessibility;
using Ranorex.Core;
using Ranorex.Core.WinApi;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Adds the MSAA objects of a native window that no native child window stands for:
	/// its title bar and menu bar, and the windowless objects of its client area.
	/// </summary>
	public class MsaaWindowRule : LineageGlueRule
	{
		/// <summary>
		/// Creates the rule (from the win32 flavor to the MSAA flavor), after the native child windows.
		/// </summary>
		public MsaaWindowRule()
			: base("msaa_window", "Creates the MSAA elements of native windows.", "win32", MsaaFlavor.name, Action.Create,
			       new[] { "win32_child_windows" }, null)
		{
		}

		/// <summary>
		/// Adds the bars and the client objects of the source window.
		/// </summary>
		public override void Execute(GlueRuleExecutionState state)
		{
			var window = state.SourceFlavorElement.AsEquivalentWin32FlavorElement();
			if (window == null || window.Handle == IntPtr.Zero || !window.Valid || state.SourceElement.Role == Role.Host)
			{
				return;
			}

			AddTitleBarElements(state, window);

			var client = Msaa.AccessibleObjectFromWindow(window.Handle, Msaa.ObjectId.Client) as IAccessible;
			if (client == null)
			{
				return;
			}
			var bucketInfo = new BucketInfo(state.Bucket);
			foreach (var child in new MsaaFlavorElement(client, Msaa.ChildIdSelf, bucketInfo, window).Children)
			{
				state.AddElement(child);
			}
		}

		/// <summary>
		/// Adds the visible title bar and menu bar of the window, as MSAA elements.
		/// </summary>
		public static void AddTitleBarElements(GlueRuleExecutionState state, Win32FlavorElement window)
		{
			if (window == null)
			{
				return;
			}
			var frame = Msaa.AccessibleObjectFromWindow(window.Handle, Msaa.ObjectId.Window) as IAccessible;
			if (frame == null)
			{
				return;
			}
			var bucketInfo = new BucketInfo(state.Bucket);
			foreach (var part in new MsaaFlavorElement(frame, Msaa.ChildIdSelf, bucketInfo, window).GetChildren(false))
			{
				var role = part.AccessibleRole;
				if ((role == AccessibleRole.TitleBar || role == AccessibleRole.MenuBar) && MsaaFlavorElement.IsNotInvisible(part.State))
				{
					state.AddElement(part);
				}
			}
		}
	}
}
