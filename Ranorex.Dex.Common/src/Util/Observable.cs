/*
 * Base class for IObservable sources: subscriptions are kept in a locked list, and subclasses push
 * values to all of them through Notify.
 */
using System;
using System.Collections.Generic;

namespace Ranorex.Dex.Common.Util
{
	using Ranorex.Common.Validation;

	public abstract class Observable<T> : IObservable<T>
	{
		public IDisposable Subscribe(IObserver<T> observer)
		{
			observer.CheckNotNull("observer");

			lock (subscriptons)
			{
				// Each call adds a new entry, so subscribing the same observer twice delivers each
				// value twice; disposing the returned object removes only its own entry.
				var subscription = new Subscription(observer, this);
				subscriptons.Add(subscription);
				return subscription;
			}
		}

		private readonly List<Subscription> subscriptons = new List<Subscription>();

		protected void Notify(T value)
		{
			lock (subscriptons)
			{
				// Observers run under the lock on a snapshot; Monitor locks are reentrant, so
				// OnNext may dispose its subscription without deadlocking or breaking the loop.
				foreach (var subscription in subscriptons.ToArray())
				{
					subscription.Notify(value);
				}
			}
		}

		private sealed class Subscription : IDisposable
		{
			public Subscription(IObserver<T> observer, Observable<T> subscriptionOwner)
			{
				this.observer = observer;
				this.subscriptionOwner = subscriptionOwner;
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			public void Notify(T value)
			{
				observer.OnNext(value);
			}

			private void Dispose(bool disposing)
			{
				if (disposing)
				{
					lock (subscriptionOwner.subscriptons)
					{
						subscriptionOwner.subscriptons.Remove(this);
					}
				}
			}

			private readonly Observable<T> subscriptionOwner;
			private readonly IObserver<T> observer;
		}
	}
}
