using ICSharpCode.Core;

namespace Ranorex.Addins
{
	/// <summary>
	/// Evaluates whether open snapshot context command is enabled/disabled.
	/// </summary>
	public class IsOpenRxSpyValid : IConditionEvaluator
	{
		/// <inheritdoc />
		public bool IsValid(object caller, Condition condition)
		{
			return true;
		}
	}
}
