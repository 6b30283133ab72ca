 using System;
 using System.Collections.Generic;
 using System.Linq;
 using System.Runtime.InteropServices;
 using System.Windows.Automation;
 using NLog;
 using Ranorex.Core;
 using Ranorex.Core.WinApi;
 using LogMsgGenerator = NLog.LogMessageGenerator;
 using System.Diagnostics;
 
 namespace Ranorex.Plugin
 {
	/// <summary>
	/// This rule adds UIA children to Win32 flavor elements with the top-level window handle.
	/// </summary>
	public class UiaWin32ChildRule : UiaBaseRule
	{
		/// <summary>
		/// Creates a new Win32ChildRule.
		/// </summary>
		public UiaWin32ChildRule() :
			base("uia_win32_child", "Creates children for Win32 flavor elements.", Win32Flavor.Instance.Name, UiaFlavor.name, default(LineageGlueRule.Action), null, new string[] { "msaa_window" })
			{ }

		/// <summary>
		/// Triggers the rule for the given state.
		/// </summary>
		/// <param name="state">The rule's execution state.</param>
		protected override void ExecuteUia(GlueRuleExecutionState state)
		{
			if(!UiaFlavor.Instance.EnableNativeUiaSupport) return;

			var win32Element = state.SourceFlavorElement.AsEquivalentWin32FlavorElement();
			if(win32Element != null && NativelyImplementsUia(win32Element))
			{
				AutomationElement uiElement = UiaFlavorElement.UiaElementFromHandle(win32Element.Handle, true);
				BuildSubtree(state, uiElement, win32Element);
			}
		}

		private static void BuildSubtree(GlueRuleExecutionState state, AutomationElement uiElement, Win32FlavorElement win32Element)
		{
			if(uiElement != null)
			{
				var uiWindow = new UiaWindowFlavorElement(uiElement, win32Element);
				foreach(UiaFlavorElement child in uiWindow.Children)
				{
					if(ShouldBeFilteredOut(state, child)) continue;

					state.AddElement(child);
				}
			}
		}

		[DllImport("UIAutomationCore.dll", SetLastError = true)]
		private static extern bool UiaHasServerSideProvider(IntPtr hwnd);

		private static bool NativelyImplementsUia(Win32FlavorElement window)
		{
			try
			{
				return UiaHasServerSideProvider(window.Handle);
			}
			catch(Exception e)
			{
				logger.Warn(() => "Checking for native UIA elements for window '" + window.Handle + "' failed. " + e);
				return false;
			}
		}

		static readonly IEnumerable<string> FilteredChildrenClassNames = new List<string> { "Intermediate D3D Window" };

		static bool ShouldBeFilteredOut(GlueRuleExecutionState state, UiaFlavorElement child)
		{
			if(child.ClassName != null)
			{
				// filter all windows forms elements (as WINFORMControl provides Uia children)
				if(FilteredChildrenClassNames.Contains(child.ClassName) ||
					child.ClassName.StartsWith("windowsforms", StringComparison.OrdinalIgnoreCase) && child.FrameworkId == "WinForm"
				)
				{
					return true;
				}
			}
			// avoid that the parent (e.g. win32flavor) and the child have identical paths
			{
				var cefweb = state.Bucket.FirstOrDefault(e => e.FlavorName == "cefweb");
				var cefWebHandle = (IntPtr)(cefweb?.GetAttributeValue("handle") ?? IntPtr.Zero);
				var childNativeWinHandle = IntPtr.Zero;
				try
				{
					childNativeWinHandle = new IntPtr(Convert.ToInt64(child.NativeWindowHandle));
				}
				catch(Exception e)
				{
					Trace.WriteLine("[UIA .NET 9/10] Failed to convert NativeWindowHandle: " + e.Message);
				}
				if(childNativeWinHandle != IntPtr.Zero &&
					childNativeWinHandle == cefWebHandle
				)
				{
					// UIA provides a "Chrome Legacy Window" which we don't need
					return true;
				}
			}
		return false;
		}
	}
 }
