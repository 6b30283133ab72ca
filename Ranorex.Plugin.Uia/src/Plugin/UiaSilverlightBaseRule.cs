 using System;
 using Ranorex.Core;
 using NLog;
 using LogMsgGenerator = NLog.LogMessageGenerator;
 using System.Windows.Automation;
 using Ranorex.Core.Repository;
 using Ranorex;
 using WinApi=Ranorex.Core.WinApi;
 using static Ranorex.Imaging;
 
 namespace Ranorex.Plugin
 {
	/// <summary>
	/// This rule changes the screen maps of lineages of silverlight flavor elements.
	/// </summary>
	public class UiaSilverlightFirefoxWebRule : UiaSilverlightBaseRule
	{
		/// <summary>
		/// The name of this rule.
		/// </summary>
		internal const string NAME = "uia_silverlight_firefox_web";

		/// <summary>
		/// Creates a new FirefoxWebRule.
		/// </summary>
		public UiaSilverlightFirefoxWebRule() :
			base(NAME, "firefoxweb", new string[0])
		{
		}
	}

	/// <summary>
	/// This rule changes the screen maps of lineages of silverlight flavor elements.
	/// </summary>
	public class UiaSilverlightBaseRule : UiaBaseRule
	{
		/// <summary>
		/// Creates a new SilverlightRule.
		/// </summary>
		public UiaSilverlightBaseRule(string name, string sourceFlavorName, string[] afterRules) :
		base(name, "Creates elements for silverlight objects.", sourceFlavorName, UiaFlavor.name, default(LineageGlueRule.Action), afterRules, new string[0])
		{ }

		/// <summary>
		/// Triggers the rule for the given state.
		/// </summary>
		/// <param name="state">The rule's execution state.</param>
		protected override void ExecuteUia(GlueRuleExecutionState state)
		{
			var element = (Element)state.SourceElement;

			if (!element.HasCapability("webelement"))
				return;

			var tagname = element.GetAttributeValue("tagname") as string;
			if (tagname != "object")
				return;

			//check whether the flavor element is a silverlight element
			var type = element.GetAttributeValue("type") as string;
			if (type == null || !type.ToLowerInvariant().StartsWith("application/x-silverlight"))
				return;

			UiaFlavorElement bestUiFlavorElement = null;
			bool checkIfUiIsWindowless = false;
			int i;
			for (i = 0; i < state.Bucket.Count; i++)
			{
				var child = state.Bucket[i];
				if (child.HasCapability("nativewindow"))
				{
					var handle = (IntPtr)(child.GetAttributeValue("handle") ?? IntPtr.Zero);
					var element2 = UiaFlavorElement.UiaElementFromHandle(handle, true);

				    if (element2 == null)
					{ continue; }

					bestUiFlavorElement = new UiaWindowFlavorElement(element2, new Win32FlavorElement(handle));
					break;
				}

				//extended silverlight support: 'param' check, whether it is a windowless child
				if (child.HasCapability("webelement") && (child.GetAttributeValue("tagname") as string) == "param")
				{
					var name = child.GetAttributeValue("name") as string ?? String.Empty;
					var value = child.GetAttributeValue("value") as string ?? String.Empty;

					if (name.ToLowerInvariant() == "windowless" && value.ToLowerInvariant() == "true")
						checkIfUiIsWindowless = true;
				}
			}

			if (bestUiFlavorElement != null)
			{
				state.InsertElement(i, bestUiFlavorElement);
			}
			else
			{
				checkIfUiIsWindowless = true;
			}

			if (checkIfUiIsWindowless)
			{
				var windowlessLimitation = TechnologyLimitation.Build("SilverlightWindowless", "Silverlight", CoreResourcesLimitationWarnings.SilverlightLimitation)
					.MaybeProcessInfo(element)
					.Create();
				element.Limitations.Add(windowlessLimitation);
			}
		}
	}
 }
