namespace Ranorex.Core.Contracts
{
	/// <summary>
	/// Builds <see cref="Opt{T}"/> values with the type inferred from the argument.
	/// </summary>
	public static class Opt
	{
		/// <summary>
		/// A null value gives an empty Opt.
		/// </summary>
		public static Opt<T> From<T>(T value)
		{
			return new Opt<T>(value);
		}
	}
}
