using System;
using System.Runtime.Serialization;

namespace Ranorex.Core
{
	/// <summary>
	/// Exception class for Ranorex exceptions.
	/// </summary>
	[Serializable]
	public class RanorexCoreException : RanorexException
	{
		/// <summary>
		/// Creates a new instance of <see cref="Ranorex.Core.RanorexCoreException"/>.
		/// </summary>
		public RanorexCoreException() { }
		/// <summary>
		/// Creates a new instance of <see cref="Ranorex.Core.RanorexCoreException"/>.
		/// </summary>
		/// <param name="message">The message.</param>
		public RanorexCoreException(string message)
			: base(message)
		{

		}
		/// <summary>
		/// Creates a new instance of <see cref="Ranorex.Core.RanorexCoreException"/>.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="innerException">The inner exception.</param>
		public RanorexCoreException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Creates a new instance of <see cref="Ranorex.Core.RanorexCoreException"/>.
		/// </summary>
		/// <param name="si">The serialization info.</param>
		/// <param name="sc">The streaming context.</param>
		protected RanorexCoreException(SerializationInfo si, StreamingContext sc)
			: base(si, sc) {}
	}
}
