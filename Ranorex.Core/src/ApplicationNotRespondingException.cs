using System;
using System.Runtime.Serialization;

namespace Ranorex
{
	/// <summary>
	/// Exception that indicates that the Application Under Test is not responding.
	/// </summary>
    [Serializable]
	public class ApplicationNotRespondingException : RanorexException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ApplicationNotRespondingException"/> class.
		/// </summary>
		public ApplicationNotRespondingException() {}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ApplicationNotRespondingException"/> class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public ApplicationNotRespondingException(string message) : base(message) {}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ApplicationNotRespondingException"/> class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="innerException">The inner exception.</param>
		public ApplicationNotRespondingException(string message, Exception innerException) : base(message, innerException) {}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ApplicationNotRespondingException"/> class.
		/// Used for serialization.
		/// </summary>
		/// <param name="si">Object containing serialized object data.</param>
		/// <param name="sc">Structure containing source and destination context information.</param>
		protected ApplicationNotRespondingException(
			SerializationInfo si,
			StreamingContext sc) : base(si, sc) {}
	}
}
