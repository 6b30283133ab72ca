/*
 * Carries the outcome of a call, either a return value or, when IsException is set, an exception
 * object, in a form that can be serialized. Value is written as a byte array produced by
 * Desktop.Serialize and is rebuilt with Desktop.Deserialize when read.
 */
namespace Ranorex.Libs.WinForms {
	using System;
	using System.IO;
	using System.Runtime.Serialization;
	using System.Runtime.Serialization.Formatters.Binary;
	using System.Runtime.ExceptionServices;
	using System.Security;
	using System.Security.Policy;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	
	[Serializable]
	[CLSCompliant(true)]
	public class InvokeResult: ISerializable {
		
		public bool IsException;
		
		public object Value;
		
		protected InvokeResult(SerializationInfo info, StreamingContext context) {
			IsException = info.GetBoolean("IsException");
			// Value arrives as raw bytes, which are null when Desktop.Serialize returned no
			// stream.
			byte[] bytes = (byte[])info.GetValue("Value", typeof(byte[]));
			Value = Desktop.Deserialize(bytes);
		}
		
		public InvokeResult(object value, bool isException) {
			this.Value = value;
			this.IsException = isException;
		}
		
		public InvokeResult() {
			this.Value = null;
			this.IsException = false;
		}
		
		protected virtual void GetObjectData(SerializationInfo info, StreamingContext context) {
			info.AddValue("IsException", IsException);
			MemoryStream stream = Desktop.Serialize(Value);
			byte[] bytes = null;
			if (stream != null) {
				bytes = stream.ToArray();
				stream.Close();
			}
			info.AddValue("Value", bytes);
		}

		/// <summary>
		/// The explicit interface method forwards to the protected virtual one, so subclasses can
		/// extend what gets written.
		/// </summary>
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) {
			this.GetObjectData(info, context);
		}
	}
}
