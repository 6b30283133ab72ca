/*
 * Add-in condition that holds when the current licensing info reports a trial license.
 */
using ICSharpCode.Core;

namespace Ranorex.Addins
{
    internal sealed class IsTrialCondition : IConditionEvaluator
    {
        public bool IsValid(object owner, Condition condition)
        {
            return Core.Telemetry.Util.LicensingInfoUtil.GetInfo().IsTrial();
        }
    }
}
