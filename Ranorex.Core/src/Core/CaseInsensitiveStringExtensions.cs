using System;

namespace Ranorex.Core
{
    /// <summary>
    /// Conversions to <see cref="CaseInsensitiveString"/>.
    /// </summary>
    public static class CaseInsensitiveStringExtensions
    {
        /// <summary>The id as case-insensitive string (the "D" format of the Guid).</summary>
        public static CaseInsensitiveString ToCaseInsensitiveString(this Guid id)
        {
            return new CaseInsensitiveString(id.ToString());
        }
    }
}
