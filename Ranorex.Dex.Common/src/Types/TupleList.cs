using System;
using System.Collections.Generic;

namespace Ranorex.Dex.Common.Types
{
	/// <summary>
	/// Easy to use generic list, where every item is a two dimensial tuple
	/// </summary>
	/// <typeparam name="T1">Type of first element</typeparam>
	/// <typeparam name="T2">Type of second elemnt</typeparam>
	public class TupleList<T1, T2> : List<Tuple<T1, T2>>
	{
		/// <summary>
		/// Adds an element to the list
		/// </summary>
		/// <param name="item"></param>
		/// <param name="item2"></param>
		public void Add(T1 item, T2 item2)
		{
			// This overload lets collection initializers take pairs, as in { { 1, "a" } }; each
			// pair becomes one Tuple.
			Add (new Tuple<T1, T2> (item, item2));
		}
	}
}
