/*
 * Glue rule that, for a Java AWT window flavor element, adds win32 flavor elements for some of its
 * native child windows. Only children whose window class name starts with one of the listed
 * prefixes are added. Source elements of any other type produce nothing.
 */
using System;
using Ranorex;
using Ranorex.Core;
namespace Ranorex.Plugin
{
	public class JavaNativeChildrenRule : LineageGlueRule
	{
		public JavaNativeChildrenRule()
			: base(
				"java_native_child_components",
				"Creates the Java child components which are win32 windows.",
				"java",
				"win32",
				Ranorex.Core.LineageGlueRule.Action.Create,
				new string[] { "java_child_components" },
				new string[0])
		{
		}

		public override void Execute( GlueRuleExecutionState state )
		{
			// Check if we're a Java flavor element
			AwtWindowFlavorElement jAWT = state.SourceFlavorElement as AwtWindowFlavorElement;
	        if (jAWT != null)
			{
	        	// Create child flavor elements for all child handles 
	        	foreach (IntPtr childHandle in Win32Flavor.GetChildWindowHandles(jAWT.Win32FlavorElement.Handle))
				{
					Win32FlavorElement win32 = new Win32FlavorElement(childHandle);
					var className = win32.ClassName.ToLowerInvariant();
	
					// The prefixes are matched case-insensitively because the class name was
					// lowercased above. Child windows with any other class name are skipped.
					if (className.StartsWith("thunder")
					    || className.StartsWith("afx")
					    || className.StartsWith("windowsforms")
					    || className.StartsWith("vb")
					    || className.StartsWith("#32770"))
						state.AddElement(win32);
				}
			}
		}

	}
}
