using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Types;

namespace Ranorex.Common.Data
{
    /// <summary>
    /// Typed helpers around <see cref="Enum"/>; <typeparamref name="T"/> must be an enum type.
    /// </summary>
    public static class EnumEx
    {
        /// <summary>
        /// Parses the name (or number) of an enum value; case-sensitive.
        /// </summary>
        /// <exception cref="ArgumentException">When the text names no value of <typeparamref name="T"/>.</exception>
        public static T Parse<T>(string value)
        {
            return (T)Enum.Parse(typeof(T), value);
        }

        /// <summary>
        /// Like <see cref="Parse{T}"/>, but an unparsable text gives an empty Opt.
        /// </summary>
        public static Opt<T> TryParse<T>(string value)
        {
            return OptEx.Try(() => Parse<T>(value));
        }

        public static IEnumerable<T> Values<T>()
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }
    }
}
