using System;

namespace Ranorex.Libs.Collections
{
	/// <summary>
	/// A simple tuple class that provides a convenient way to create tuples without the need to
	/// specify the number and types of their components.
	/// </summary>
	internal static class RxTuple
	{
		/// <summary>
		/// Creates a new 2-tuple object.
		/// </summary>
		/// <typeparam name="T1">Type of the 1st component</typeparam>
		/// <typeparam name="T2">Type of the 2nd component</typeparam>
		/// <param name="item1">1st component</param>
		/// <param name="item2">2nd component</param>
		/// <returns>a new 2-tuple object</returns>
		public static RxTuple<T1, T2> Create<T1, T2>(T1 item1, T2 item2)
		{
			// Type arguments are inferred from the arguments, so callers need not spell them out.
			return new RxTuple<T1, T2>(item1, item2);
		}
		
		/// <summary>
		/// Creates a new 3-tuple object.
		/// </summary>
		/// <typeparam name="T1">Type of the 1st component</typeparam>
		/// <typeparam name="T2">Type of the 2nd component</typeparam>
		/// <typeparam name="T3">Type of the 3rd component</typeparam>
		/// <param name="item1">1st component</param>
		/// <param name="item2">2nd component</param>
		/// <param name="item3">3rd component</param>
		/// <returns>a new 3-tuple object</returns>
		public static RxTuple<T1, T2, T3> Create<T1, T2, T3>(T1 item1, T2 item2, T3 item3)
		{
			// Same inference as the two-component overload, for three components.
			return new RxTuple<T1, T2, T3>(item1, item2, item3);
		}
	}
}
