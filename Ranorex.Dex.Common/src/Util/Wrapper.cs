namespace Ranorex.Dex.Common.Util
{
	/// <summary>
	/// Base of decorators: holds the wrapped instance.
	/// </summary>
	public abstract class Wrapper<T> where T : class
	{
		protected T Inner { get; }

		protected Wrapper(T inner)
		{
			Inner = inner;
		}
	}
}
