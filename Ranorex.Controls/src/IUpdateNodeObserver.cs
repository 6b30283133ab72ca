using Ranorex.Core;

namespace Ranorex.Controls
{
	/// <summary>
	/// A tree node that is updated when the module it refers to changes.
	/// </summary>
	public interface IUpdateNodeObserver
	{
		RanorexTreeModel TreeModel { get; }

		CaseInsensitiveString RefId { get; }

		void Update();
	}
}
