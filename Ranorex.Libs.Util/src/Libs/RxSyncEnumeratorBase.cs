using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Threading;

namespace Ranorex.Libs
{
	/// <summary>
	/// A locked enumerator that can be used to lock a list against changes of elements.
	/// It takes the lock for the whole enumeration.
	/// </summary>
	internal class RxSyncEnumerator<T> : RxSyncEnumeratorBase, IEnumerator<T>
	{
		private readonly IEnumerator<T> innerEnumerator;

		/// <summary>
		/// The base constructor runs first, so the lock on syncRoot is held before the inner
		/// enumerator is created. It stays held until Dispose, which a foreach calls when the loop
		/// ends.
		/// </summary>
		public RxSyncEnumerator( IEnumerable<T> innerEnumerator, object syncRoot)
			: base(syncRoot)
		{
			this.innerEnumerator = innerEnumerator.GetEnumerator();
		}

		public T Current
		{
			get { return innerEnumerator.Current; }
		}

		object IEnumerator.Current
		{
			get { return Current; }
		}

		public bool MoveNext()
		{
			return innerEnumerator.MoveNext();
		}

		public void Reset()
		{
			innerEnumerator.Reset();
		}
	}

	/// <summary>
	/// The base class for a synchronization context to a container.
	/// It takes a lock in the contructor and releases it in its IDispose.
	/// </summary>
	internal class RxSyncEnumeratorBase : IDisposable
	{
		private readonly object syncRoot;

		protected RxSyncEnumeratorBase(object syncRoot)
		{
			this.syncRoot = syncRoot;
			// Monitor is re-entrant, so the thread that holds syncRoot can start another
			// enumeration without blocking.
			Monitor.Enter(this.syncRoot);
		}

		~RxSyncEnumeratorBase()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only Dispose(true) releases the lock. Monitor.Exit must run on the thread that called
		/// Enter, and a finalizer thread is not that thread.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				System.Threading.Monitor.Exit(syncRoot);
			}
		}
	}
}
