using System;
using Ranorex.Common.Types;

namespace Ranorex.Core.Testing.Conditions
{
    internal struct Error
    {
        /// <summary>
        /// Gets or sets the error case.
        /// </summary>
        /// <value>
        /// The error case.
        /// </value>
        public ErrorCase ErrorCase { get; set; }

        /// <summary>
        /// Gets or sets the exception obj.
        /// </summary>
        /// <value>
        /// The exception obj.
        /// </value>
        public Exception ExceptionObj { get; set; }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>
        /// The message.
        /// </value>
        public string Message { get; set; }

        /// <summary>
        /// Checks this instance.
        /// </summary>
        /// <exception cref="Ranorex.Core.Testing.Conditions.ConditionValidationException">Unexpected exception during operation. + Message and n/a</exception>
        public void Check()
        {
            if (ErrorCase == ErrorCase.UnexpectedException)
            {
                throw new ConditionValidationException("Unexpected exception during operation. " + Message, ExceptionObj);
            }
            throw new ConditionValidationException();
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return $"Error {{ {ErrorCase}{(ExceptionObj == null ? string.Empty : $", {ExceptionObj}")} }}";
        }
    }

    internal class ConditionValidationException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionValidationException"/> class.
        /// </summary>
        public ConditionValidationException() : base("Condition validation failed.")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionValidationException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public ConditionValidationException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionValidationException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public ConditionValidationException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionValidationException"/> class.
        /// </summary>
        public ConditionValidationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }

    internal static class Result
    {
        /// <summary>
        /// Unwraps the specified result.
        /// </summary>
        /// <typeparam name="TRes">The type of the t result.</typeparam>
        /// <param name="self">The self.</param>
        /// <returns><c>TRes</c> object</returns>
        /// <exception cref="System.ArgumentNullException">self and n/a</exception>
        public static TRes Unwrap<TRes>(this Res<TRes, Error> self)
        {
            if (self == null) { throw new ArgumentNullException(nameof(self)); }
            if (self.IsErr) { self.Err.Value.Check(); }
            return self.Ok.Value;
        }
    }
}
