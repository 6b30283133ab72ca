/*
 * Forwards notifications from an observable to an observer it holds only weakly; once the observer
 * has been collected, the next notification is dropped and the subscription disposed.
 */
using System;

namespace Ranorex.Dex.Common.Util
{
	/// <summary>
	/// Subscription that does not keep the observer alive; it ends itself once the observer is collected.
	/// </summary>
	internal sealed class WeakSubscription<T> : IObserver<T>, IDisposable
	{
		private readonly WeakReference<IObserver<T>> observer;
		private readonly IDisposable subscription;

		public WeakSubscription(IObservable<T> observable, IObserver<T> observer)
		{
			this.observer = new WeakReference<IObserver<T>>(observer);
			// The observable keeps this wrapper alive, not the observer, so the caller must hold
			// the observer elsewhere.
			subscription = observable.Subscribe(this);
		}

		public void OnNext(T value)
		{
			Forward(o => o.OnNext(value));
		}

		public void OnError(Exception error)
		{
			Forward(o => o.OnError(error));
		}

		public void OnCompleted()
		{
			Forward(o => o.OnCompleted());
		}

		public void Dispose()
		{
			subscription.Dispose();
		}

		private void Forward(Action<IObserver<T>> action)
		{
			if (observer.TryGetTarget(out var target))
			{
				action(target);
			}
			else
			{
				Dispose();
			}
		}
	}
}
