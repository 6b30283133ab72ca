 using System;
 using Ranorex.Core;
 using LogMsgGenerator = NLog.LogMessageGenerator;
 using System.Windows.Automation;
 using Ranorex.Core.WinApi;
 using Ranorex.Core.Repository;
 using System.Collections.Concurrent;
 using Ranorex;
 using Ranorex.Plugin.WinApp;
 
 
 namespace Ranorex.Plugin
 {
	/// <summary>
	/// This rule adds native UIA element as children to Win32 flavor elements.
	/// </summary>
	public class UiaWindowRule : UiaBaseRule
	{
		internal static readonly string NAME = "uia_window";
		
		/// <summary>
		/// Creates a new WindowRule.
		/// </summary>
		public UiaWindowRule() :
			base(NAME, "Creates elements for UIA WPF windows.", Win32Flavor.Instance.Name, UiaFlavor.name, LineageGlueRule.Action.Replace)
			{}

		/// <summary>
		/// Triggers the rule for the given state.
		/// </summary>
		/// <param name="state">The rule's execution state.</param>
		protected override void ExecuteUia(GlueRuleExecutionState state)
		{
			UiaPlugin.UpdateFocusChangedEventHandler();
			
			UiaFlavorElement replacement;
			if(UiaFlavorElement.GetReplacement((Element)state.SourceElement, out replacement))
			{
				if(!(replacement is WinAppFlavorElement) || !WinAppFlavorElement.IsWinAppHiddenByImmersiveSplashScreenWindow())
				{
					state.AddElement(replacement);
				}
			}
		}
	}
 }
