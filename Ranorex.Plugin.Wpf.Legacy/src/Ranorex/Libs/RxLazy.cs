/*
 * Factory overloads create RxLazy<T> from an initializer delegate, letting type inference supply
 * T. The second overload also passes a threadSafe flag to the constructor.
 */
using System;

namespace Ranorex.Libs
{
    #region RxLazy
    
    [Obsolete("Use .NET Lazy instead unless targeting .NET 3.5.")]
    internal static class RxLazy
    {
        public static RxLazy<T> From<T>(Func<T> initializer)
        {
            return new RxLazy<T>(initializer);
        }

        public static RxLazy<T> From<T>(Func<T> initializer, bool threadSafe)
        {
            return new RxLazy<T>(initializer, threadSafe);
        }
    }
    
    #endregion
}
