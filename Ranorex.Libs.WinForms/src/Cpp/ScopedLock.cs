/*
 * Holds a monitor lock on the given object from construction until Dispose, so a using block
 * around it enters the lock and exits it on every way out, exceptions included.
 */
namespace Ranorex.Libs.Cpp {
	using System;
	using System.Threading;
			
	internal class ScopedLock : IDisposable {

		private object m_monitor;
				
		public ScopedLock(object monitor) {
			m_monitor = monitor;
			if (monitor == null) {
				throw new ArgumentNullException("monitor");				
			}
			
			Monitor.Enter(m_monitor);
		}
		
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if(disposing) {
				Monitor.Exit(m_monitor);
			}
		}
		
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
	
}
