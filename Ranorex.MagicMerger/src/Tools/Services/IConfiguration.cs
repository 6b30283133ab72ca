/*
 * Typed settings: seed once with Setup, read through selectors, change through setter actions.
 */
using System;

namespace Ranorex.Tools.Services
{
	interface IConfiguration<T> where T : class
	{
		void Setup(T initial);

		R GetValue<R>(Func<T, R> selector, R def = default);

		void SetValue(Action<T> setter);
	}
}
