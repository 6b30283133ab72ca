using System;
using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Core.WinApi;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Creates the child windows of a native window (the top-level windows of the desktop).
	/// </summary>
	public class Win32ChildWindowsRule : LineageGlueRule
	{
		/// <summary>
		/// Creates the rule (from the win32 flavor to itself).
		/// </summary>
		public Win32ChildWindowsRule()
			: base("win32_child_windows", "Creates the child windows of native windows.", Win32Flavor.name, Win32Flavor.name, Action.Create)
		{
		}

		/// <summary>
		/// Adds the visible child windows of processes that are not filtered out.
		/// </summary>
		public override void Execute(GlueRuleExecutionState state)
		{
			var window = state.SourceFlavorElement.AsEquivalentWin32FlavorElement();
			if (window == null)
			{
				return;
			}
			foreach (var child in Win32Flavor.GetChildWindowHandles(window.Handle))
			{
				if (!Win32Flavor.Instance.IsFilteredWindow(child, false))
				{
					var topLevelElements = new List<FlavorElement>();
					if (window.Handle == Win32.GetDesktopWindow() && Win32Flavor.Instance.TopLevelRule.TryCreate(child, topLevelElements))
					{
						topLevelElements.ForEach(state.AddElement);
						continue;
					}
					state.AddElement(new Win32FlavorElement(child));
				}
			}
		}
	}
}
