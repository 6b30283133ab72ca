/*
 * Provides the supporting types for exchanging data with windows through messages. They are a
 * result holder for a send with a non-negative timeout, a thread and operation id pair, window
 * message IDs registered for each build, and an IntPtr wrapper that serializes as a 64-bit
 * integer. Messages computes all of its IDs once in its static constructor, so they stay fixed for
 * the process. Any access to the class runs that constructor before the check against the IDs.
 */
namespace Ranorex.Libs.WinForms {
	using System;
	using System.Reflection;
	using System.Runtime.InteropServices;
	using System.Runtime.Serialization.Formatters.Binary;
	using System.Runtime.ExceptionServices;
	using System.Security;
	using System.Security.Policy;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	
	internal class SendDataMessageResult {
		
		public bool SendMessageFailed;
		
		public IntPtr SendMessageResult;
		
		public object Data;
		
		private int _timeout;
		
		public SendDataMessageResult(int timeout) {
			SendMessageFailed = false;
			SendMessageResult = IntPtr.Zero;
			Data = null;
			// Negative timeouts are clamped to zero, so -500 becomes 0; the setter keeps the same
			// rule.
			this._timeout = timeout < 0 ? 0 : timeout;
		}
		
		public int Timeout {
			get { return _timeout; }
			set { _timeout = value < 0 ? 0 : value; }
		}
	}
	
	internal class MemoryStoreOperation {
		
		public readonly int ThreadId;
		
		public readonly int OperationId;
		
		public MemoryStoreOperation(int threadId, int operationId) {
			this.ThreadId = threadId;
			this.OperationId = operationId;
		}
	}
	
	internal class Messages {
		#region required fields
		
		static string Major;
		static string Minor;
		static string VersionString;
		
		public static int WM_GETPROXY;
		public static int WM_RELEASEMEM;
		public static int WM_SETMGDPROPERTY;
		public static int WM_GETMGDPROPERTY;
		public static int WM_INVOKEMGDMETHOD;
		public static int WM_INVOKEREMOTELY;
		public static int WM_SUBSCRIBEEVENT;
		public static int WM_UNSUBSCRIBEEVENT;
		public static int WM_EVENTFIRED;
		public static int WM_WINDOWDESTROYED;
		public static int WM_HANDLECHANGED;
		
		#endregion
		
		static Messages() {
			Major = Assembly.GetExecutingAssembly().GetName().Version.Major.ToString();
			Minor = Assembly.GetExecutingAssembly().GetName().Version.Minor.ToString();
			// The names are built from the major version, the minor version and the public key
			// token. The same build in two processes therefore registers the same strings and gets
			// the same IDs, while a build that differs in any part gets different IDs. Version 3.1
			// with no token gives "3.1.NONE", so the first name is "RX_3.1.NONE._MSG_GETPROXY".
			VersionString = Messages.Major + "." + Messages.Minor + "." + GetPublicKeyTokenString();
			
			WM_GETPROXY 			= RegisterMessage("RX_" + VersionString + "." + "_MSG_GETPROXY");
			WM_RELEASEMEM 			= RegisterMessage("RX_" + VersionString + "." + "_MSG_RELEASEMEMORY");
			WM_SETMGDPROPERTY		= RegisterMessage("RX_" + VersionString + "." + "_MSG_SETMGDPROPERTY");
			WM_GETMGDPROPERTY		= RegisterMessage("RX_" + VersionString + "." + "_MSG_GETMGDPROPERTY");
			WM_INVOKEMGDMETHOD 		= RegisterMessage("RX_" + VersionString + "." + "_MSG_INVOKEMGDMETHOD");
			WM_INVOKEREMOTELY 		= RegisterMessage("RX_" + VersionString + "." + "_MSG_INVOKEREMOTELY");
			WM_SUBSCRIBEEVENT		= RegisterMessage("RX_" + VersionString + "." + "_MSG_SUBSCRIBEEVENT");
			WM_UNSUBSCRIBEEVENT		= RegisterMessage("RX_" + VersionString + "." + "_MSG_UNSUBSCRIBEEVENT");
			WM_EVENTFIRED 			= RegisterMessage("RX_" + VersionString + "." + "_MSG_EVENTFIRED");
			WM_WINDOWDESTROYED		= RegisterMessage("RX_" + VersionString + "." + "_MSG_WINDOWDESTROYED");
			WM_HANDLECHANGED 		= RegisterMessage("RX_" + VersionString + "." + "_MSG_HANDLECHANGED");
		}
		
		[DllImport("user32.dll", EntryPoint = "RegisterWindowMessageW")]
		static extern unsafe uint RegisterWindowMessage(char* lpString);
		
		/// <summary>
		/// Copies the name into an unmanaged UTF-16 buffer and passes a pointer to it; the unsigned
		/// ID returned by Windows is cast to int for comparison with message numbers.
		/// </summary>
		static int RegisterMessage(string message) {
			unsafe {
				IntPtr strPointer = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(message);
				return (int) RegisterWindowMessage((char*) strPointer.ToPointer());
			}
		}
		
		static string GetPublicKeyTokenString() {
			byte[] bytes = Assembly.GetExecutingAssembly().GetName().GetPublicKeyToken();
			
			if (bytes == null)
			{
				return "NONE";
			}
			
			// Writes each of the first eight token bytes as two lowercase hex digits, giving a
			// 16-character string.
			return String.Format("{0:x2}{1:x2}{2:x2}{3:x2}{4:x2}{5:x2}{6:x2}{7:x2}",	bytes[0],bytes[1],bytes[2],bytes[3],bytes[4],bytes[5],bytes[6],bytes[7]);
		}
		
		/// <summary>
		/// True only for the eleven IDs registered in the static constructor.
		/// </summary>
		public static bool IsRegisteredRanorexMessage(int message) {
			return 	message == WM_GETPROXY ||
					message == WM_RELEASEMEM ||
					message == WM_SETMGDPROPERTY ||
					message == WM_GETMGDPROPERTY ||
					message == WM_INVOKEMGDMETHOD ||
					message == WM_INVOKEREMOTELY ||
					message == WM_SUBSCRIBEEVENT ||
					message == WM_UNSUBSCRIBEEVENT ||
					message == WM_EVENTFIRED ||
					message == WM_WINDOWDESTROYED ||
					message == WM_HANDLECHANGED;
		}
		
		public Messages() {}
	}
	
	[Serializable]
	public struct SerializableIntPtr {
		/// <summary>
		/// Stored as 64 bits so that a pointer keeps its full value through serialization, whatever
		/// the bitness of the process.
		/// </summary>
		private long value;

		public SerializableIntPtr(IntPtr value) {
			this.value = value.ToInt64();
		}
		
		/// <summary>
		/// In a 32-bit process, a stored value outside the 32-bit range makes the IntPtr
		/// constructor throw OverflowException, which maps to IntPtr.Zero; 0x100000000 comes back
		/// as zero.
		/// </summary>
		public IntPtr ToIntPtr() {
			try {
				IntPtr result;
				result = new IntPtr(value);
				
				return result;
			} catch (OverflowException) {
				return IntPtr.Zero;
			}
		}
		
		public static implicit operator SerializableIntPtr(IntPtr value) {
			SerializableIntPtr ptr;
			ptr.value = value.ToInt64();
			
			return ptr;
		}
		
		/// <summary>
		/// Goes through ToIntPtr, so an out-of-range value converts to IntPtr.Zero without an
		/// error.
		/// </summary>
		public static implicit operator IntPtr(SerializableIntPtr value) {
			return value.ToIntPtr();
		}
	}
}
