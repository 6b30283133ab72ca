using System;

namespace Ranorex.Common.Types
{
    /// <summary>
    /// Combinators on <see cref="Opt{T}"/>; each one runs its function only when the Opt has a value
    /// (or, for the "else" forms, only when it has none).
    /// </summary>
    public static class OptCombinators
    {
        /// <summary>
        /// The function's result as Opt; a null result gives an empty Opt.
        /// </summary>
        public static Opt<TResult> Map<T, TResult>(this Opt<T> opt, Func<T, TResult> map)
        {
            return opt.HasValue ? new Opt<TResult>(map(opt.Value)) : Opt<TResult>.None;
        }

        public static void Map<T>(this Opt<T> opt, Action<T> action)
        {
            if (opt.HasValue)
                action(opt.Value);
        }

        /// <summary>
        /// The Opt the function gives, so functions returning Opts chain without nesting.
        /// </summary>
        public static Opt<TResult> AndThen<T, TResult>(this Opt<T> opt, Func<T, Opt<TResult>> bind)
        {
            return opt.HasValue ? bind(opt.Value) : Opt<TResult>.None;
        }

        /// <summary>
        /// Like <see cref="Map{T,TResult}(Opt{T},Func{T,TResult})"/>, but an exception of the function gives an empty Opt.
        /// </summary>
        public static Opt<TResult> Try<T, TResult>(this Opt<T> opt, Func<T, TResult> map)
        {
            return opt.HasValue ? OptEx.Try(() => map(opt.Value)) : Opt<TResult>.None;
        }

        /// <summary>
        /// This Opt if it has a value, else the one <paramref name="alternative"/> gives.
        /// </summary>
        public static Opt<T> OrElse<T>(this Opt<T> opt, Func<Opt<T>> alternative)
        {
            return opt.HasValue ? opt : alternative();
        }

        public static void HasValueThen<T>(this Opt<T> opt, Action<T> action)
        {
            if (opt.HasValue)
                action(opt.Value);
        }

        public static void NoValueThen<T>(this Opt<T> opt, Action action)
        {
            if (!opt.HasValue)
                action();
        }

        /// <exception cref="InvalidOperationException">When the Opt is empty.</exception>
        public static T Unwrap<T>(this Opt<T> opt)
        {
            return opt.Value;
        }

        public static T UnwrapOr<T>(this Opt<T> opt, T defaultValue)
        {
            return opt.HasValue ? opt.Value : defaultValue;
        }

        public static T UnwrapOrElse<T>(this Opt<T> opt, Func<T> createDefault)
        {
            return opt.HasValue ? opt.Value : createDefault();
        }

        public static T UnwrapOrDefault<T>(this Opt<T> opt)
        {
            return opt.HasValue ? opt.Value : default(T);
        }

        public static bool TryGetValue<T>(this Opt<T> opt, out T value)
        {
            value = opt.HasValue ? opt.Value : default(T);
            return opt.HasValue;
        }
    }
}
