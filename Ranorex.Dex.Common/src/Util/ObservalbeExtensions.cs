/*
 * Wraps an observable and an observer in a WeakSubscription, returned as the disposable.
 */
namespace Ranorex.Dex.Common.Util
{
	public static class ObservalbeExtensions
	{
		public static System.IDisposable WeakSubscribe<T>(this System.IObservable<T> observable, System.IObserver<T> observer)
		{
			return new WeakSubscription<T>(observable, observer);
		}
	}
}
