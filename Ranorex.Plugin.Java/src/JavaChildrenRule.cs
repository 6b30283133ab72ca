using Ranorex.Core;

namespace Ranorex.Plugin
{
    /// <summary>
    /// This glue rule is used to find the children of Java windows.
    /// </summary>
    /// <seealso cref="Ranorex.Plugin.Java" />
    public class JavaChildrenRule : LineageGlueRule
    {
        /// <overloads>
        /// Initializes a new instance of the <see cref="JavaChildrenRule"/> class.
        /// </overloads>
        /// <summary>
        /// Initializes a new instance of the <see cref="JavaChildrenRule"/> class.
        /// </summary>
        public JavaChildrenRule()
            : base("java_child_components", "Creates the Java child components.", "java", "java", LineageGlueRule.Action.Create)
        {
        }

        /// <overloads>
        ///   This implementation adds the Java child elements.
        /// </overloads>
        /// <param name="state">The state of the rule processing pipeline.</param>
        public override void Execute(GlueRuleExecutionState state)
        {
            // AWT, SWT and FX children are each added; each helper is expected to act only on its
            // own toolkit.
            AwtChildrenRule.AddAwtElements(state);
            SwtChildrenRule.AddSwtElements(state);
            FxChildrenRule.AddFxElements(state);

            // Title bar elements are added from the native window of whichever Java window type is
            // the source.
            if (state.SourceFlavorElement is AwtWindowFlavorElement awtWnd)
                MsaaWindowRule.AddTitleBarElements(state, awtWnd.Win32FlavorElement);
            if (state.SourceFlavorElement is SwtWindowFlavorElement swtWnd)
                MsaaWindowRule.AddTitleBarElements(state, swtWnd.Win32FlavorElement);
            if (state.SourceFlavorElement is FxWindowFlavorElement fxWnd)
                MsaaWindowRule.AddTitleBarElements(state, fxWnd.Win32FlavorElement);
        }
    }
}
