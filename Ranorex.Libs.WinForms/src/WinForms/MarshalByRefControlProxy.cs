/*
 * Wraps a local IControlProxy in a MarshalByRefObject so it can be called across application
 * domains. Each member calls updateAccessTime and then forwards to the local proxy. The
 * constructor subscribes to the local proxy's HandleChanged event and re-raises it through this
 * object's own event. Dispose(true) removes that handler, disposes the local proxy if it
 * implements IDisposable, and drops both references. No member may be called after Dispose,
 * because the fields are then null.
 */
namespace Ranorex.Libs.WinForms {
	using System;
	using System.Reflection;
	using System.Runtime.ExceptionServices;
	using System.Security;
	using System.Security.Policy;
	using System.Windows.Forms;
	
	[CLSCompliant(true)]
	public partial class MarshalByRefControlProxy : MarshalByRefObject, IControlProxy {
		
		/// <summary>
		/// Re-raised from the local proxy's event, so subscribers attach here and not to the local
		/// proxy.
		/// </summary>
		public virtual event IControlProxy.HandleChangedHandler HandleChanged;
		private IControlProxy localProxy;
		/// <summary>
		/// Runs at the start of every forwarded member, before the local call.
		/// </summary>
		private MethodInvoker updateAccessTime;
		
		/// <summary>
		/// Does nothing when no handler is subscribed.
		/// </summary>
		protected virtual void OnHandleChanged(SerializableIntPtr value0) {
			if (HandleChanged != null)
				HandleChanged(value0);
		}
		
		public MarshalByRefControlProxy(IControlProxy localProxy, MethodInvoker updateAccessTime) {
			this.localProxy = localProxy;
			this.updateAccessTime = updateAccessTime;
			
			// This handler links the local proxy to this object until CleanupFinalize removes it.
			this.localProxy.HandleChanged += ForwardHandleChanged;
		}
		
		/// <summary>
		/// Perform the cleanups of this object.
		/// </summary>
		private void Cleanup() {
			// Only drops the references, without unsubscribing or disposing; this is all
			// Dispose(false) does.
			this.localProxy = null;
			this.updateAccessTime = null;
		}
		
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		private void CleanupFinalize() {
			if (this.localProxy != null) {
				// The handler is removed before disposing, so the local proxy no longer refers
				// back to this object.
				this.localProxy.HandleChanged -= ForwardHandleChanged;
				
				var disposableLocalProxy = this.localProxy as IDisposable;
				if (disposableLocalProxy != null) {
					disposableLocalProxy.Dispose();
				}
			}

			Cleanup();
			GC.SuppressFinalize(this);
		}
		
		private void ForwardHandleChanged(SerializableIntPtr value0) {
			OnHandleChanged(value0);
		}
		
		public virtual string GetClassName() {
			// The access time is refreshed before the forwarded call, even if that call then
			// throws.
			updateAccessTime();
			return localProxy.GetClassName();
		}
		
		public virtual string GetComponentName() {
			updateAccessTime();
			return localProxy.GetComponentName();
		}
		
		public virtual SerializableIntPtr SerializableHandle {
			get {
				updateAccessTime();
				return localProxy.SerializableHandle;
			}
		}
		
		public virtual string ControlTypeName {
			get {
				updateAccessTime();
				return localProxy.ControlTypeName;
			}
		}
		
		public virtual InvokeResult GetValue(BindingFlags bindingAttr, string propertyName) {
			updateAccessTime();
			return localProxy.GetValue(bindingAttr, propertyName);
		}
		
		public virtual InvokeResult SetValue(BindingFlags bindingAttr, string propertyName, object value) {
			updateAccessTime();
			return localProxy.SetValue(bindingAttr, propertyName, value);
		}
		
		public virtual InvokeResult InvokeMethod(BindingFlags bindingAttr, string name, object[] args, int timeout) {
			updateAccessTime();
			return localProxy.InvokeMethod(bindingAttr, name, args, timeout);
		}

		public virtual InvokeResult InvokeRemotely(Delegate deleg, object inputData, int timeout) {
			updateAccessTime();
			return localProxy.InvokeRemotely(deleg, inputData, timeout);
		}
		
		public virtual string[] GetAssemblyNamesAndPaths() {
			updateAccessTime();
			return localProxy.GetAssemblyNamesAndPaths();
		}
		
		public virtual string[] GetRecentFailInfos() {
			updateAccessTime();
			return localProxy.GetRecentFailInfos();
		}

		public virtual void AddAssemblyLookup(string assemblyName, string assemblyPath) {
			updateAccessTime();
			localProxy.AddAssemblyLookup(assemblyName, assemblyPath);
		}
		
		#region IDisposable implementation
		
		/// <summary>
		/// Perform clean-up of managed and unmanaged resources.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			// disposing true runs the full cleanup; false only drops references, because during
			// finalization the local proxy may already be finalized.
			if(disposing) {
				CleanupFinalize();
			} else {
				Cleanup();
			}
		}
		
		public void Dispose() {
			Dispose(true);
		
			GC.SuppressFinalize(this);
		}
		
		#endregion
	}
}
