using System;
using System.Threading;

namespace Ranorex.Core.Utils.Threading
{
	/// <summary>
	/// A lock that other processes take by its name (a named mutex); this side only asks whether it is taken,
	/// without waiting.
	/// </summary>
	internal class NonBlockingNamedLock : IDisposable
	{
		private readonly string name;
		private readonly Action<string> log;
		private readonly Mutex mutex;

		public NonBlockingNamedLock(string name, Action<string> log)
		{
			this.name = name;
			this.log = log;
			mutex = new Mutex(false, name);
		}

		public bool IsLocked()
		{
			bool acquired;
			try
			{
				acquired = mutex.WaitOne(0);
			}
			catch (AbandonedMutexException)
			{
				acquired = true;
			}
			if (acquired)
			{
				mutex.ReleaseMutex();
				return false;
			}
			log(name + " is held by another process");
			return true;
		}

		public void Dispose()
		{
			mutex.Dispose();
		}
	}
}
