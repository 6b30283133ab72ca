namespace Ranorex.Core.Data {
	using System.Runtime.Serialization;

	/// <summary>
	/// An exception thrown for data-related errors
	/// </summary>
	[System.Serializable]
	public class DataException : Ranorex.RanorexException {

		/// <summary>
		/// Creates a new <c>DataException</c> that has no additional message and whose inner exception is also <c>null</c>.
		/// </summary>
		public DataException() { }

		/// <summary>
		/// Creates a new <c>DataException</c> with the specified message and without an inner exception.
		/// </summary>
		/// 
		/// <param name="message">
		/// The message to explain the exception.
		/// </param>
		public DataException(string message) : base(message) { }

		/// <summary>
		/// Creates a new <c>DataException</c> with the specified message and inner exception.
		/// </summary>
		/// 
		/// <param name="message">
		/// The message to explain the exception.
		/// </param>
		/// <param name="innerException">
		/// The exception that initially triggered the new exception instance.
		/// </param>
		public DataException(string message, System.Exception innerException) : base(message, innerException) { }

		/// <summary>
		/// Used in the deserialization process of the <c>DataException</c>.
		/// </summary>
		/// 
		/// <param name="si">
		/// The serialization info holding the serialized object data.
		/// </param>
		/// <param name="sc">
		/// Enumeration of <see cref="StreamingContextStates"/>. The type of source that serialized the form being processed.
		/// </param>
		protected DataException(SerializationInfo si, StreamingContext sc) : base(si, sc) { }
	}

}
