using Ranorex.Core;
using Ranorex.Plugin.CefHost;
using System;
using System.Linq;

namespace Ranorex.Plugin
{
    /// <summary>
    /// The window processing strategy for Qt windows.
    /// </summary>
    internal sealed class QtWindowStrategy :
        IWindowStrategy
    {
        /// <summary>
        /// Prefixes of the Qt WebEngine render widget classes that host the Chromium surface.
        /// </summary>
        private static readonly string[] ValidClassNames = new[]
        {
            "QtWebEngineCore::RenderWidgetHostViewQtDelegateQuick", 
            "QtWebEngineCore::RenderWidgetHostViewQtDelegateWidget", 
            "QtWebEngineCore::RenderWidgetHostViewQtDelegateItem",
        };

        /// <summary>
        /// Gets the flavor.
        /// </summary>
        /// <value>The flavor.</value>
        ReplaceSourceFlavor IWindowStrategy.Flavor => ReplaceSourceFlavor.Win32;

        /// <summary>
        /// Returns the url attribute value
        /// </summary>
        /// <param name="state">Glue rule execution state</param>
        public string Url(GlueRuleExecutionState state)
        {
            // The URL is taken from the parent element; without a url attribute this returns null.
            if (state.SourceElement.Parent.DynamicCapability.Attributes.ContainsKey("url"))
            {
                return state.SourceElement.Parent.GetAttributeValueText("url");
            }

            return null;
        }

        /// <summary>
        /// Computes the id for the cef web element from the token values of the parent element.
        /// </summary>
        /// <returns>The tab id.</returns>
        /// <param name="state">The glue rule state.</param>
        Guid IWindowStrategy.Id(GlueRuleExecutionState state)
        {
            // Same parent token gives the same Guid, so repeated runs produce matching ids for the
            // same view.
            return ObjectIdHelper.ComputeGuidForObjectContent(state.SourceElement.Parent.FlavorElement.Token.Values);
        }

        /// <summary>
        /// Determines if the rule should be executed on the source element.
        /// </summary>
        /// <param name="state">The current glue rule state.</param>
        /// <returns>True if the rule should be executed.</returns>
        bool IWindowStrategy.IsMatchingElement(GlueRuleExecutionState state)
        {
            if (!(state.SourceFlavorElement is QtFlavorElement qtFlavorElement))
                return false;

            // Prefix match, so names that extend a listed class also match; a null ObjectClazz
            // throws.
            if (!ValidClassNames.ToList().Exists(c => qtFlavorElement.ObjectClazz.StartsWith(c)))
                return false;

            return true;
        }

        /// <summary>
        /// Pres the execution. Allows a strategy to do some preperation stepts.
        /// </summary>
        /// <param name="state">The glue rule state.</param>
        /// <param name="proxy">The cef dom proxy.</param>
        void IWindowStrategy.PreExecution(GlueRuleExecutionState state, ICefDom proxy)
        {
        }

        /// <summary>
        /// Posts the execution. Allows a strategy to do some cleanup steps.
        /// </summary>
        /// <param name="state">The glue rule state.</param>
        void IWindowStrategy.PostExecution(GlueRuleExecutionState state)
        {
        }

        /// <summary>
        /// Provides the window handle, wich is used to injected the remote debugger.
        /// </summary>
        /// <returns>The window handle, wich is used to injected the remote debugger.</returns>
        public IntPtr GetHwndToInject(IntPtr hwnd, int processId, FlavorElement sourceFlavorElement)
        {
            // Qt views are injected through the handle found from the nearest Win32 ancestor,
            // unchanged.
            return hwnd;
        }
    }
}
