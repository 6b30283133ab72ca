using System;
using Ranorex.Core;
using Ranorex.Core.WinApi;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Creates the root element: the desktop window.
	/// </summary>
	public class Win32RootWindowsRule : LineageGlueRule
	{
		/// <summary>
		/// Creates the rule (from the root to the win32 flavor).
		/// </summary>
		public Win32RootWindowsRule()
			: base("win32_root_windows", "Creates the desktop as the root element.", null, Win32Flavor.name, Action.Create)
		{
		}

		/// <summary>
		/// Adds the desktop window.
		/// </summary>
		public override void Execute(GlueRuleExecutionState state)
		{
			state.AddElement(new Win32FlavorElement(Win32.GetDesktopWindow()));
		}
	}
}
