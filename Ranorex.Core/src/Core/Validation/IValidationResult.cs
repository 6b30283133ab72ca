using System;
using System.Collections.Generic;

namespace Ranorex.Core.Validation
{
    /// <summary>
    /// The result of a validation
    /// </summary>
    public interface IValidationResult : IEquatable<IValidationResult>
    {
        /// <summary>
        /// All Errors
        /// </summary>
        IEnumerable<IValidationMessage> Errors { get; }

        /// <summary>
        /// All Warnings
        /// </summary>
        IEnumerable<IValidationMessage> Warnings { get; }

        /// <summary>
        /// All ValidatinMessages
        /// </summary>
        IEnumerable<IValidationMessage> All { get; }

        /// <summary>
        /// Has messages
        /// </summary>
        bool HasErrors { get; }

        /// <summary>
        /// Has messages
        /// </summary>
        bool HasWarnings { get; }

        /// <summary>
        /// Appends the messages other message to this one
        /// </summary>
        /// <param name="validationMessage"></param>
        void Append(IValidationMessage validationMessage);
    }
}
