using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using Ranorex.Core;

namespace Ranorex.Addins
{
    /// <summary>
    /// Is valid when there is a test suite that can be opened.
    /// </summary>
    public class IsViewTestSuiteButtonVisible : IConditionEvaluator
    {
        #region IConditionEvaluator Members
        public bool IsValid(object caller, Condition condition)
        {
            return OpenRxTestSuiteCommand.GetTestSuiteToOpen().HasValue;
        }
        #endregion
    }
}
