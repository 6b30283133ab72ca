/*
 * Builds results whose error side is a WpfError. UnwrapWpf passes an error to WpfError.Check
 * before reading the Ok value.
 */
using System;
using Ranorex.Core.Contracts;
using CoreSystem = System;

namespace Ranorex.Plugin.Wpf
{
    public static class WpfResult
    {
        /// <summary>
        /// Both are properties, so each read builds a new result.
        /// </summary>
        public static Res<Unit, WpfError> Ok => Res<WpfError>.Ok(Unit.Value);

        public static Res<Unit, WpfError> Err => Res<Unit>.Err(new WpfError() { Error = WpfErrorCase.UnknownError });

        public static Res<T, WpfError> From<T>(T value)
        {
            return Res<WpfError>.Ok(value);
        }

        /// <summary>
        /// The one-argument form leaves Message null.
        /// </summary>
        public static Res<T, WpfError> ErrorFrom<T>(WpfErrorCase value) => ErrorFrom<T>(value, null);

        public static Res<T, WpfError> ErrorFrom<T>(WpfErrorCase value, string message)
        {
            return Res<T>.Err(new WpfError()
            {
                Error = value,
                Message = message,
            });
        }

        public static Res<T, WpfError> ErrorFrom<T>(CoreSystem.Exception e)
        {
            // Message holds e.ToString(), which includes the exception type, message and stack
            // trace.
            return Res<T>.Err(new WpfError()
            {
                Error = WpfErrorCase.UnexpectedException,
                Message = e.ToString()
            });
        }

        public static Res<Unit, WpfError> Nil()
        {
            return Res<WpfError>.Ok(Unit.Value);
        }

        public static TRes UnwrapWpf<TRes>(this Res<TRes, WpfError> self)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            if (self.IsErr)
            {
                // A success skips Check and goes straight to Unwrap.
                self.Err.Value.Check();
            }

            return self.Unwrap();
        }
    }
}
