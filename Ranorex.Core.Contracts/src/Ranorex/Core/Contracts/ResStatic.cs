namespace Ranorex.Core.Contracts
{
	/// <summary>
	/// Builds <see cref="Res{T,O}"/> values when one side's type is fixed: Res&lt;E&gt;.Ok(v) gives
	/// Res&lt;V,E&gt;, Res&lt;V&gt;.Err(e) gives Res&lt;V,E&gt;.
	/// </summary>
	public static class Res<X>
	{
		public static Res<T, X> Ok<T>(T value)
		{
			return Res<T, X>.FromOk(value);
		}

		public static Res<X, O> Err<O>(O errorValue)
		{
			return Res<X, O>.FromErr(errorValue);
		}
	}
}
