/*
 * Implements the selector strategy for XPath-style paths by forwarding every call to the static
 * RxPathBuilder and RxPath helpers. It holds no state of its own, so one instance can be shared by
 * any number of selector contexts.
 */
using System.Diagnostics.CodeAnalysis;
using Ranorex.Core.Path;

namespace Ranorex.Core.Path
{
    public class XPathSelectorStrategy : ISelectorStrategy
    {
        public RxPath BuildElementPath(Element relativeParent, Element element, PathBuildMode mode)
        {
            return RxPathBuilder.BuildElementPath(relativeParent, element, mode);
        }

        public RxPath BuildElementPath(Element relativeParent, Element element, PathBuildMode mode, bool forceRobustPath)
        {
            return RxPathBuilder.BuildElementPath(relativeParent, element, mode, forceRobustPath);
        }

        public System.Collections.Generic.IList<RxPathToken> GetRxPathTokens(string queryPath, out bool syntaxOk, out string errorMessage, out int errorPosition)
        {
            return RxPath.GetRxPathTokens(queryPath, out syntaxOk, out errorMessage, out errorPosition);
        }
    }
}
