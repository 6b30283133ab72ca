using System;
using System.Runtime.Serialization;

namespace Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge
{
    /// <summary>
    ///   Represents an error related to the use of Tree class.
    /// </summary>
	[Serializable]
	public class TreeException : Exception
	{
        /// <summary>
        ///   Creates a new TreeException.
        /// </summary>
		public TreeException() : base()
		{
		}

        /// <summary>
        ///   Creates a new TreeException with the given message.
        /// </summary>
        /// <param name="message">
        ///   The message describing the error.
        /// </param>
		public TreeException(string message) : base(message)
		{
		}

        /// <summary>
        /// Creates a new TreeException with the given message and innerException.
        /// </summary>
        /// <param name="message">
        ///   The message describing the error.
        /// </param>
        /// <param name="innerException">
        ///   The root cause of the error.
        /// </param>
		public TreeException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

        /// <summary>
        /// Creates a new TreeException from serialization info.
        /// </summary>
        /// <param name="info">
        ///   The data that is required to serialize or deserialize the object.
        /// </param>
        /// <param name="context">
        ///   Description of the source and destination of the specified serialized stream.
        /// </param>
		protected TreeException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
