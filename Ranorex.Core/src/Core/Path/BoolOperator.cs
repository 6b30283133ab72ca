namespace Ranorex.Core.Path
{
	/// <summary>Bool operators</summary>
	public enum BoolOperator {
		/// <summary>Logical conjunction</summary>
		And,
		/// <summary>Logical disjunction</summary>
		Or
	}
}
