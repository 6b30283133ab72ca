using System;

namespace Ranorex.Common.Types
{
    /// <summary>
    /// Builds <see cref="Opt{T}"/>s from computations that may fail.
    /// </summary>
    public static class OptEx
    {
        /// <summary>
        /// The function's result as Opt; an exception or a null result gives an empty Opt.
        /// </summary>
        public static Opt<T> Try<T>(Func<T> func)
        {
            try
            {
                return new Opt<T>(func());
            }
            catch (Exception)
            {
                return Opt<T>.None;
            }
        }

        /// <summary>
        /// The Opt the function gives; an exception gives an empty Opt.
        /// </summary>
        public static Opt<T> Try<T>(Func<Opt<T>> func)
        {
            try
            {
                return func();
            }
            catch (Exception)
            {
                return Opt<T>.None;
            }
        }
    }
}
