using NLog;
using Ranorex.Core;
using Ranorex.Plugin.Mobile.JalvaLor.Elements;
using System;

namespace Ranorex.Plugin.Mobile.JalvaLor.Rules
{
    /// <summary>
    /// Lineage rule for web.
    /// </summary>
    internal sealed class MobileWebRule : LineageGlueRule
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The name of this rule when serializing.
        /// </summary>
        private const string RuleName = "mobilewebrule";

        /// <summary>
        /// Initializes a new instance of the <see cref="MobileWebRule"/> class.
        /// </summary>
        public MobileWebRule()
            : base(RuleName, MobileResources.DescMobileWebFlavorElement, "Mobile".ToLowerInvariant(), "Mobile".ToLowerInvariant(), LineageGlueRule.Action.Replace)
        {
        }

        /// <summary>
        /// Applies this rule to the given dynamic UI element.
        /// </summary>
        /// <param name="state">The state.</param>
        public override void Execute(GlueRuleExecutionState state)
        {
            try
            {
                MobileWebFlavorElement replaced = null;
                if (state.SourceElement != null && TryApplyOnElement(state.SourceElement.FlavorElement, out replaced))
                {
                    state.AddElement(replaced);
                }
            }
            catch (Exception ex)
            {
                logger.Warn($"MobileWebRule not executed: {ex}");
            }
        }

        internal static bool TryApplyOnElement(FlavorElement element, out MobileWebFlavorElement outReplaced)
        {
            var genericUiElement = element as GenericUiElement;
            if (genericUiElement != null &&
                genericUiElement.GetAttributeValue(null, "RxDom") != null &&
                genericUiElement.GetType() !=
                typeof(MobileWebFlavorElement))
            {
                outReplaced = new MobileWebFlavorElement(genericUiElement, genericUiElement.Parent);
                return true;
            }

            outReplaced = null;
            return false;
        }
    }
}
