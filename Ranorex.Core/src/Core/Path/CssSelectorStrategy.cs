using System.Collections.Generic;

namespace Ranorex.Core.Path
{
    /// <summary>
    /// Selector strategy for <see cref="SelectorType.CSS"/>. Element paths in the core are RxPaths, so
    /// building and tokenizing is the same as for <see cref="XPathSelectorStrategy"/>.
    /// </summary>
    public class CssSelectorStrategy : ISelectorStrategy
    {
        private readonly XPathSelectorStrategy rxPathStrategy = new XPathSelectorStrategy();

        public RxPath BuildElementPath(Element relativeParent, Element element, PathBuildMode mode)
        {
            return rxPathStrategy.BuildElementPath(relativeParent, element, mode);
        }

        public RxPath BuildElementPath(Element relativeParent, Element element, PathBuildMode mode, bool forceRobustPath)
        {
            return rxPathStrategy.BuildElementPath(relativeParent, element, mode, forceRobustPath);
        }

        public IList<RxPathToken> GetRxPathTokens(string queryPath, out bool syntaxOk, out string errorMessage, out int errorPosition)
        {
            return rxPathStrategy.GetRxPathTokens(queryPath, out syntaxOk, out errorMessage, out errorPosition);
        }
    }
}
