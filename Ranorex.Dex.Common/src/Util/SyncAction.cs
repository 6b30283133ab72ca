/*
 * Moves a callback onto a SynchronizationContext: Raise posts the data, and the stored Action or
 * Event handler runs later on that context. SyncAction captures the creating thread's context, or
 * a plain SynchronizationContext when there is none, while SyncEvent needs a context passed in.
 */
using System;
using System.Threading;

namespace Ranorex.Dex.Common.Util
{
	public class SyncAction : SyncAction<object>
	{
		public SyncAction()
		{ }

		public SyncAction(SynchronizationContext ctx)
			: base(ctx)
		{ }
	}

	public class SyncAction<T>
	{
		/// <summary>
		/// The base SynchronizationContext posts to the thread pool, so without a current context
		/// handlers run on pool threads.
		/// </summary>
		private static readonly SynchronizationContext DefaultContext = new SynchronizationContext();
		
		private readonly SynchronizationContext synchronizationContext;
		private readonly SendOrPostCallback callback;

		public Action<T> Action { get; set; }

		public SyncAction()
			: this(SynchronizationContext.Current ?? DefaultContext)
		{ }

		public SyncAction(SynchronizationContext ctx)
		{
			this.synchronizationContext = ctx;
			this.callback = this.InvokeHandler;
		}

		public void Raise(T data)
		{
			this.synchronizationContext.Post(this.callback, data);
		}

		private void InvokeHandler(object state)
		{
			// The handler is read when the posted callback runs, not when Raise is called, so a
			// handler set after Raise still receives the data.
			var tempEvent = this.Action;
			if (tempEvent != null)
			{
				tempEvent((T)state);
			}
		}
	}

	public class SyncEvent : SyncEvent<EventArgs>
	{
		public SyncEvent(SynchronizationContext ctx) : base(ctx)
		{ }
	}

	public class SyncEvent<T>
		where T : EventArgs
	{
		private static readonly SynchronizationContext DefaultContext = new SynchronizationContext();
		
		private readonly SynchronizationContext synchronizationContext;
		private readonly SendOrPostCallback callback;

		public EventHandler<T> Event { get; set; }

		public SyncEvent(SynchronizationContext ctx)
		{
			this.synchronizationContext = ctx;
			this.callback = this.InvokeHandler;
		}

		public void Raise(T data)
		{
			this.synchronizationContext.Post(this.callback, data);
		}

		private void InvokeHandler(object state)
		{
			var tempEvent = this.Event;
			if (tempEvent != null)
			{
				tempEvent(this, (T)state);
			}
		}
	}
}
