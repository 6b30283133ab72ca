/*
 * Wraps one selector strategy chosen from global configuration and forwards path building and
 * tokenizing to it. The constructor is private, so instances come only from Create. The strategy
 * is fixed for the context's lifetime, so a later change to the configured default affects only
 * contexts created afterwards.
 */
using System;

namespace Ranorex.Core.Path
{
    public class SelectorContext
    {
        readonly ISelectorStrategy strategy;

        SelectorContext(ISelectorStrategy strategy)
        {
            this.strategy = strategy;
        }

        public static SelectorContext Create()
        {
            // The setting is read on each call; XPath and CSS are the only accepted values, and
            // anything else throws InvalidOperationException naming the value.
            switch (Configuration.GlobalDefaults.Selectors.DefaultSelectorType)
            {
                case SelectorType.XPath:
                    return new SelectorContext(new XPathSelectorStrategy());

                case SelectorType.CSS:
                    return new SelectorContext(new CssSelectorStrategy());

                default:
                    throw new InvalidOperationException($"Unsupported selector type: {Configuration.GlobalDefaults.Selectors.DefaultSelectorType}");
            }
        }

        public RxPath BuildElementPath(Element relativeParent, Element element, PathBuildMode mode)
        {
            return strategy.BuildElementPath(relativeParent, element, mode);
        }

        public RxPath BuildElementPath(Element relativeParent, Element element, PathBuildMode mode, bool forceRobustPath)
        {
            return strategy.BuildElementPath(relativeParent, element, mode, forceRobustPath);
        }

        public System.Collections.Generic.IList<RxPathToken> GetRxPathTokens(string queryPath, out bool syntaxOk, out string errorMessage, out int errorPosition)
        {
            return strategy.GetRxPathTokens(queryPath, out syntaxOk, out errorMessage, out errorPosition);
        }
    }
}
