/*
 * Condition evaluator that is true when no workbench exists or the RxDataBindingPad is not
 * currently shown.
 */
namespace Ranorex.Addins;

using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using Ranorex.Sharpdevelop;

public class IsOpenRxDataBindingPadValid : IConditionEvaluator
{
	public bool IsValid(object owner, Condition condition)
	{
		return WorkbenchSingleton.Workbench == null || !RxTestingUtil.IsPadShown(typeof(RxDataBindingPad));
	}
}
