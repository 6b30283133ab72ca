using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Plugin.CefHost
{
    /// <summary>
    /// Creates <see cref="CefResult{T}"/> values.
    /// </summary>
    public static class CefResult
    {
        public static CefResult<T> Ok<T>(T value)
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
    }
}
