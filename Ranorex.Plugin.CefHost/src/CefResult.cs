using System;
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Plugin.CefHost
{
    /// <summary>
    /// Creates <see cref="CefResult{T}"/> values.
    /// </summary>
    public static class CefResult
    {
        public static CefResult<T> Ok<T>(this T value)
        {
            return new CefResult<T>(value);
        }

        public static CefResult<CefUnit> Unit()
        {
            return Ok(CefUnit.Value);
        }

        public static CefResult<T> Error<T>(CefError error)
        {
            return new CefResult<T>(error);
        }

        public static CefResult<T> Error<T>(CefErrorType error, string message = null)
        {
            return Error<T>(new CefError(error, message));
        }

        public static CefResult<T> Error<T>(string message)
        {
            return Error<T>(CefErrorType.Fail, message);
        }

        /// <summary>
        /// An error of a value that is not known (yet).
        /// </summary>
        public static CefResult<T> Unknown<T>(string message = null)
        {
            return Error<T>(CefErrorType.NotFound, message);
        }

        public static CefResult<T> FromNullable<T>(T value) where T : class
        {
            return value == null ? Error<T>(CefErrorType.NotFound) : Ok(value);
        }

        public static CefResult<T> FromNullable<T>(T? value) where T : struct
        {
            return value.HasValue ? Ok(value.Value) : Error<T>(CefErrorType.NotFound);
        }

        public static CefResult<T[]> FromEnumerable<T>(IEnumerable<T> values)
        {
            return Ok(values.ToArray());
        }

        /// <summary>
        /// The next step on the value, or this error.
        /// </summary>
        public static CefResult<TResult> AndThen<T, TResult>(this CefResult<T> result, Func<T, CefResult<TResult>> next)
        {
            return result.IsError ? result.ToErrorOf<TResult>() : next(result.Success);
        }

        /// <summary>
        /// The other result, or this error.
        /// </summary>
        public static CefResult<TResult> And<T, TResult>(this CefResult<T> result, CefResult<TResult> other)
        {
            return result.IsError ? result.ToErrorOf<TResult>() : other;
        }

        /// <summary>
        /// This value, or the alternative tried on this error.
        /// </summary>
        public static CefResult<T> OrElse<T>(this CefResult<T> result, Func<CefError, CefResult<T>> alternative)
        {
            return result.IsError ? alternative(result.Error.Value) : result;
        }

        /// <summary>
        /// This value, or an error with the message.
        /// </summary>
        public static CefResult<T> Or<T>(this CefResult<T> result, string message)
        {
            return result.IsError ? Error<T>(message) : result;
        }
    }
}
