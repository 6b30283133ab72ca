/*
 * Creates Lazy<T> through generic methods so that T is inferred from the initializer; each
 * overload forwards to the matching Lazy<T> constructor.
 */
using System;
using System.Threading;

namespace Ranorex.Libs
{
    internal static class Lazy
    {
        public static Lazy<T> From<T>(Func<T> initializer)
        {
            return new Lazy<T>(initializer);
        }

        public static Lazy<T> From<T>(Func<T> initializer, bool threadSafe)
        {
            return new Lazy<T>(initializer, threadSafe);
        }

        public static Lazy<T> From<T>(Func<T> initializer, LazyThreadSafetyMode mode)
        {
            return new Lazy<T>(initializer, mode);
        }
    }
}
