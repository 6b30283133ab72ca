/*
 * Add-in condition that holds only when the page URL resource string is neither null nor empty.
 */
using ICSharpCode.Core;
using Ranorex.Sharpdevelop.Properties;

namespace Ranorex.Addins
{
    internal sealed class IsIntercomUrlSet : IConditionEvaluator
    {
        public bool IsValid(object owner, Condition condition)
        {
            return !string.IsNullOrEmpty(Resources.IntercomPageUrl);
        }
    }
}
