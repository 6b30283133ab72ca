namespace Ranorex.Core
{
    using DateTime = System.DateTime;
	using System;
	using System.Collections.Generic;
	using System.Threading;
	using Ranorex.Core.WinApi;
	using Ranorex.Libs.Threading;
	using NLog;

	/// <summary>
	/// The asynchronous input dispatcher.
	/// </summary>
	internal static class InputDispatcher
	{
		internal static readonly nuint RANOREX_GENERATED_INPUT = new System.UIntPtr(1111638594u);

		private static readonly Duration MAX_QUEUE_TIMEOUT =
			Duration.FromMilliseconds(5000);

		private static readonly Queue<KeyValuePair<InputAction, AutoResetEvent>> actions = new Queue<KeyValuePair<InputAction, AutoResetEvent>>();
		private static readonly object actionsLock = new object();
		private static readonly AutoResetEvent signalWork = new AutoResetEvent(false);

		private static readonly object currentlyDispatchingLock = new object();

		private static readonly Queue<InputAction> actionsToRegenerate = new Queue<InputAction>();
		private static readonly object actionsToRegenerateLock = new object();
		private static readonly AutoResetEvent signalRegenerateWork = new AutoResetEvent(false);

		private static Thread dispatcher = null;
		private static bool emergencyNonAsyncMode = false;
		private static bool currentlyDispatching = false;
		private static Thread regenerator = null;

		internal static InputAction CurrentlyDispatchedAction { get; private set; } = null;

		public static bool AsynchMode
		{
			get
			{
				return !emergencyNonAsyncMode && Configuration.Current.Input.AsynchronousDispatching;
			}
			set
			{
				Configuration.Current.Input.AsynchronousDispatching = value;
			}
		}

		public static void EnsureReady()
		{
			ElementEngine.Initialize();

			if (dispatcher == null)
			{
				dispatcher = new Thread(DispatcherThread)
				             {
					IsBackground = true,
					Name = "InputDispatcher",
					Priority = ThreadPriority.AboveNormal
				};
				dispatcher.SetApartmentState(ApartmentState.STA);
				dispatcher.Start();
			}

			if (regenerator == null)
			{
				regenerator = new Thread(RegeneratorThread)
				              {
					IsBackground = true,
					Name = "InputRegenerator",
					Priority = ThreadPriority.AboveNormal
				};
				regenerator.SetApartmentState(ApartmentState.STA);
				regenerator.Start();
			}
		}

		/// <summary>
		/// Dispatch an input action
		/// </summary>
		/// <param name="action">the action to dispatch</param>
		public static void Dispatch(InputAction action)
		{
			EnsureReady();

			lock (currentlyDispatchingLock)
			{
				if (currentlyDispatching)
				{
					return;
				}
				currentlyDispatching = true;
			}

			try
			{
				AutoResetEvent signalDone = null;

				if (action.Mode == Mode.Immediate)
				{
					signalDone = new AutoResetEvent(false);
				}

				// Add the action to the FIFO queue.
				lock (actionsLock)
				{
					if (actions.Count > 0 && DateTime.Now - actions.Peek().Key.Time > (Duration.ToTimeSpan(MAX_QUEUE_TIMEOUT)))
					{
						emergencyNonAsyncMode = true;
					}
					else
					{
						emergencyNonAsyncMode = false;
					}

					actions.Enqueue(new KeyValuePair<InputAction, AutoResetEvent>(action, signalDone));
				}
				signalWork.Set();

				// If required, wait until the action was actually performed (synchronously).
				if (signalDone != null)
				{
					signalDone.WaitOne();
					signalDone.Close();
				}
			}
			finally
			{
				lock (currentlyDispatchingLock)
				{
					currentlyDispatching = false;
				}
			}

		}

		internal static void WaitUntilInputsProcessed()
		{
			ThreadOps.TracedSleep(1);
		}

		/// <summary>
		/// This method must be called instead of the dispatcher thread's direct
		/// execution when we have potentially obsolete coordinates. As the generation
		/// of meaningful input actions might require recalculation of coordinates, they
		/// have to be placed in a separate queue to avoid doing it on the GUI thread.
		/// </summary>
		private static void RegenerateAsynch(InputAction action)
		{
			lock (actionsToRegenerateLock)
			{
				actionsToRegenerate.Enqueue(action);
			}
			signalRegenerateWork.Set();
		}

		/// <summary>
		/// Dispatch an input action.
		/// This method is designed to be run in the background, it
		/// regularly queries the queue for more work to do.
		/// </summary>
		/// <param name="state">dispatcher state</param>
		private static void DispatcherThread(object state)
		{
			while (true)
			{
				signalWork.WaitOne();
				while (true)
				{
					KeyValuePair<InputAction, AutoResetEvent> work;
					lock (actionsLock)
					{
						if (actions.Count <= 0)
						{
							break;
						}
						work = actions.Dequeue();
						CurrentlyDispatchedAction = work.Key;
					}
					work.Key.Execute(work.Value);
				}
			}
		}

		private static void RegeneratorThread(object state)
		{
			while (true)
			{
				signalRegenerateWork.WaitOne();
				while(true)
				{
					InputAction work;
					lock (actionsToRegenerateLock)
					{
						if (actionsToRegenerate.Count <= 0)
						{
							break;
						}
						work = actionsToRegenerate.Dequeue();
					}
					work.Regenerate();
				}
			}
		}

		/// <summary>
		/// An input action. Differs in the way to execute it: Initially, the inputs are queued
		/// without executing them due to updated coordinates requirement.
		/// </summary>
		public abstract class InputAction
		{
			protected static readonly Logger logger = LogManager.GetCurrentClassLogger();

			/// <summary>
			/// Called on the GUI thread. There's no regeneration here, changes
			/// in position or window are NOT regarded!
			/// </summary>
			public abstract void RaiseEvent();

			/// <summary>
			/// Performed after the event was raised.
			/// </summary>
			public abstract void Regenerate();

			public InputAction(int timeStamp)
				: this(timeStamp, (AsynchMode ? Mode.Regenerate : Mode.Immediate))
			{

			}

			public InputAction(int timeStamp, Mode mode)
			{
				Mode = (mode == Mode.Regenerate) && (!AsynchMode) ?
					Mode.Immediate : mode;

				// INFO: DateTime dito is used intentionally as there should not exist any input events which are queued for periods > 1 day
				Time = DateTime.Now.AddMilliseconds(timeStamp - Environment.TickCount);
			}

			public Mode Mode
			{
				get;
				private set;
			}
			public DateTime Time
			{
				get;
				private set;
			}

			/// <summary>
			/// Executes this input action.
			/// </summary>
			public void Execute(AutoResetEvent signalDone)
			{
				try
				{
					RaiseEvent();
				}
				catch (System.Exception e)
				{
					logger.Warn(() => "Executing action '" + this + "' failed. " + e);
				}

				if (Mode == Mode.Regenerate)
				{
					RegenerateAsynch(this);
				}

				if (signalDone != null)
					signalDone.Set();
			}
		}

		public enum Mode
		{
			Regenerate,
			Immediate,
			ImmediateNonBlocking
		}
	}
}
