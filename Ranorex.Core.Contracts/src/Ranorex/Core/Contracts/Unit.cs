using System;

namespace Ranorex.Core.Contracts
{
	/// <summary>
	/// The single value of a result that carries no data.
	/// </summary>
	[Serializable]
	public struct Unit
	{
		public static readonly Unit Value = new Unit();
	}
}
