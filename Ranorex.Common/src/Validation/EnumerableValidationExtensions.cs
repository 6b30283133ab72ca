using System;
using System.Collections;
using System.Linq;

namespace Ranorex.Common.Validation
{
    /// <summary>
    /// Argument checks for sequences, strings included. Each check returns the checked sequence.
    /// </summary>
    public static class EnumerableValidationExtensions
    {
        /// <exception cref="ArgumentNullException">When the sequence is null.</exception>
        /// <exception cref="ArgumentException">When the sequence has no element.</exception>
        public static TEnumerable CheckNotEmpty<TEnumerable>(this TEnumerable sequence, string paramName = null)
            where TEnumerable : IEnumerable
        {
            if (!sequence.CheckNotNull(paramName).Cast<object>().Any())
                throw new ArgumentException("Sequence must not be empty.", paramName);
            return sequence;
        }

        /// <exception cref="ArgumentNullException">When the sequence is null.</exception>
        /// <exception cref="ArgumentException">When the sequence has no element.</exception>
        public static TEnumerable CheckNotNullOrEmpty<TEnumerable>(this TEnumerable sequence, string paramName = null)
            where TEnumerable : IEnumerable
        {
            return sequence.CheckNotEmpty(paramName);
        }

        /// <exception cref="ArgumentException">When an element is null.</exception>
        public static TEnumerable CheckNotContainsNull<TEnumerable>(this TEnumerable sequence, string paramName = null)
            where TEnumerable : IEnumerable
        {
            if (sequence.Cast<object>().Any(item => item == null))
                throw new ArgumentException("Sequence must not contain null.", paramName);
            return sequence;
        }
    }
}
