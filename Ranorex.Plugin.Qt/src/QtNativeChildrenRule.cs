using Ranorex.Core;
using Ranorex.QtInjector;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Glue rule, which creates native Qt child windows to avoid flaws in Code Injection
	/// </summary>
	public class QtNativeChildrenRule : LineageGlueRule
    {
		/// <summary>
		/// Initializes a new instance of the <see cref="QtNativeChildrenRule"/> class.
		/// </summary>
		public QtNativeChildrenRule()
            : base ("qt_native_child_components", "Creates the Qt child components which are win32 windows.", "qt", "win32", Action.Create, ["qt_child_components"], [])
        {
        }

		/// <summary>
		/// Executes the glue rule, which is creating the child components.
		/// </summary>
		/// <param name="state">The state.</param>
		public override void Execute(GlueRuleExecutionState state)
        {
	        if (state.SourceFlavorElement is not QtWidgetFlavorElement qfeParent)
		        return;

			var children = qfeParent.QtWidgetProxy.GetChildren(qfeParent.ElemId);
			if (children is not { Count: 0 })
				return;

			var hWnd = qfeParent.GetHandle();
	        if (hWnd == 0)
		        return;
				
            foreach (var chld in Win32Flavor.GetChildWindowHandles(new (hWnd)))
            {
                if (QtWindowRuleHelper.IsQtClassName(Win32Flavor.GetClassName(chld)))
	                continue;
				
                var fe = Win32Flavor.CreateFlavorElement(chld, out var refineMode, out _);
                state.AddElement(fe);
            }
        }

    }
}
