using System;
using System.Collections.Generic;
using Ranorex.Common.Validation;

namespace Ranorex.Common.Data
{
    /// <summary>
    /// Equality given by a function. All items hash alike, so hashed collections always ask the function.
    /// </summary>
    public sealed class LambdaComparer<T> : IEqualityComparer<T>
    {
        private readonly Func<T, T, bool> equals;

        public LambdaComparer(Func<T, T, bool> equals)
        {
            this.equals = equals.CheckNotNull(nameof(equals));
        }

        public bool Equals(T x, T y)
        {
            return equals(x, y);
        }

        public int GetHashCode(T obj)
        {
            return 0;
        }
    }
}
