using System;
using System.Runtime.InteropServices;

namespace Ranorex.Plugin.WinApp.Interop
{
	internal class CoTaskMemBuffer : IDisposable
	{
		private readonly int length;

		public CoTaskMemBuffer (int length)
		{
			this.length = length;
			Pointer = Marshal.AllocCoTaskMem (length);
		}

		~CoTaskMemBuffer()
		{
			Dispose(disposing: false);
		}

		public int Length => length;

		public IntPtr Pointer { get; private set; }

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Zeroing the pointer makes a second Dispose free nothing. The finalizer frees the memory
		/// if Dispose was never called.
		/// </summary>
		protected virtual void Dispose (bool disposing)
		{
			Marshal.FreeCoTaskMem (Pointer);
			Pointer = IntPtr.Zero;
		}
	}
}
