/*
 * Collects distinct validation messages in the order they were appended. Errors and Warnings
 * filter this list by level each time they are enumerated.
 */
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Core.Validation
{
    /// <summary>
    /// The messages (errors and warnings) a validation produced.
    /// </summary>
    public class ValidationResult : IValidationResult
    {
        private readonly List<IValidationMessage> messages = new List<IValidationMessage>();

        /// <summary>Gets a new, empty result.</summary>
        public static ValidationResult NoValidationErrors
        {
            // Each access creates a new instance, so appending to one never changes another.
            get { return new ValidationResult(); }
        }

        public IEnumerable<IValidationMessage> Errors
        {
            get { return messages.Where(m => m.Level == MessageLevel.Error); }
        }

        public IEnumerable<IValidationMessage> Warnings
        {
            get { return messages.Where(m => m.Level == MessageLevel.Warning); }
        }

        public IEnumerable<IValidationMessage> All
        {
            get { return messages; }
        }

        public bool HasErrors
        {
            get { return Errors.Any(); }
        }

        public bool HasWarnings
        {
            get { return Warnings.Any(); }
        }

        public void Append(IValidationMessage validationMessage)
        {
            // Null is ignored. Contains uses the message's Equals, so an equal message appended
            // again is dropped.
            if (validationMessage != null && !messages.Contains(validationMessage))
                messages.Add(validationMessage);
        }

        public bool Equals(IValidationResult other)
        {
            // Equality requires the same messages in the same order.
            return other != null && All.SequenceEqual(other.All);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IValidationResult);
        }

        public override int GetHashCode()
        {
            // The hash folds the messages in list order, so results equal by SequenceEqual get the
            // same hash as long as each message's GetHashCode agrees with its Equals.
            return messages.Aggregate(17, (h, m) => h * 31 + m.GetHashCode());
        }
    }
}
