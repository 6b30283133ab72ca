using System;
using System.Runtime.Serialization;

namespace Ranorex
{
	/// <summary>
	/// Exception that indicates an error while processing a Ranorex path.
	/// </summary>
    [Serializable]
	public class RxPathException : RanorexException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RxPathException"/> class.
		/// </summary>
		public RxPathException() : base() {}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="RxPathException"/> class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public RxPathException(string message) : base(message) {}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="RxPathException"/> class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="innerException">The inner exception.</param>
		public RxPathException(string message, Exception innerException) : base(message, innerException) {}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="RxPathException"/> class.
		/// Used for serialization.
		/// </summary>
		/// <param name="si">Object containing serialized object data.</param>
		/// <param name="sc">Structure containing source and destination context information.</param>
		protected RxPathException(
			SerializationInfo si,
			StreamingContext sc) : base(si, sc) {}
	}
}
