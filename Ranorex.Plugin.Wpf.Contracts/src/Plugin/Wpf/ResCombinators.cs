/*
 * Reads and chains two-sided result values, each holding either an Ok or an Err value. The Unwrap
 * methods take out the Ok value or a fallback. Or and OrElse continue only from an error, And,
 * AndThen and Map continue only from success, and MapErr rewrites the error. The side a combinator
 * does not act on is re-wrapped unchanged in the new result type.
 */
using System;
using Ranorex.Core.Contracts;

namespace Ranorex.Plugin.Wpf
{
    internal static class ResCombinators
    {
        /// <summary>
        /// Reads Ok.Value with no IsOk check, so test IsOk first or use one of the UnwrapOr
        /// methods.
        /// </summary>
        public static TOk Unwrap<TOk, TErr>(this Res<TOk, TErr> self)
        {
            return self.Ok.Value;
        }

        public static TOk UnwrapOr<TOk, TErr>(this Res<TOk, TErr> self, TOk value)
        {
            return self.IsOk ? self.Ok.Value : value;
        }

        public static TOk UnwrapOrElse<TOk, TErr>(this Res<TOk, TErr> self, Func<TOk> value)
        {
            // The fallback delegate runs only for an error result.
            return self.IsOk ? self.Ok.Value : value();
        }

        public static TOk UnwrapOrDefault<TOk, TErr>(this Res<TOk, TErr> self)
        {
            return self.IsOk ? self.Ok.Value : default;
        }

        public static TErr UnwrapErr<TOk, TErr>(this Res<TOk, TErr> self)
        {
            return self.Err.Value;
        }

        public static Res<TOk, TErr2> Or<TOk, TErr, TErr2>(this Res<TOk, TErr> left, Res<TOk, TErr2> right)
        {
            // The caller builds right before the call even when left is Ok; OrElse defers that
            // work to a delegate.
            return left.IsOk ? Res<TOk, TErr2>.FromOk(left.Unwrap()) : right;
        }

        public static Res<TOk, TErr2> OrElse<TOk, TErr, TErr2>(this Res<TOk, TErr> left, Func<TErr, Res<TOk, TErr2>> continuation)
        {
            return left.IsOk ? Res<TOk, TErr2>.FromOk(left.Unwrap()) : continuation(left.Err.Value);
        }

        public static Res<TOk2, TErr> And<TOk, TErr, TOk2>(this Res<TOk, TErr> left, Res<TOk2, TErr> right)
        {
            return left.IsErr ? Res<TOk2, TErr>.FromErr(left.UnwrapErr()) : right;
        }

        public static Res<TOk2, TErr> AndThen<TOk, TErr, TOk2>(this Res<TOk, TErr> left, Func<TOk, Res<TOk2, TErr>> continuation)
        {
            continuation.CheckNotNull(nameof(continuation));
            // Example: Ok(2).AndThen(x => Ok(x * 3)) yields Ok(6), while an Err(e) input yields
            // Err(e) without calling the delegate, so a chain stops at the first error.
            return left.IsErr ? Res<TOk2, TErr>.FromErr(left.UnwrapErr()) : continuation(left.Ok.Value);
        }

        public static Res<TOk2, TErr> Map<TOk, TErr, TOk2>(this Res<TOk, TErr> left, Func<TOk, TOk2> continuation)
        {
            continuation.CheckNotNull(nameof(continuation));
            return left.IsErr ? Res<TOk2, TErr>.FromErr(left.UnwrapErr()) : Res<TErr>.Ok(continuation(left.Ok.Value));
        }

        public static Res<TOk, TErr2> MapErr<TOk, TErr, TErr2>(this Res<TOk, TErr> left, Func<TErr, TErr2> continuation)
        {
            continuation.CheckNotNull(nameof(continuation));
            return left.IsOk ? Res<TOk, TErr2>.FromOk(left.Unwrap()) : Res<TOk>.Err(continuation(left.Err.Value));
        }
    }
}
