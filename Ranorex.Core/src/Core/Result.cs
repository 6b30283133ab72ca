using System;

namespace Ranorex.Core
{
    /// <summary>
    /// The outcome of a remote call: a value, or the message of the error that prevented it.
    /// </summary>
    [Serializable]
    public sealed class Result<T>
    {
        Result(T value, string errorMessage, bool hasError)
        {
            Value = value;
            ErrorMessage = errorMessage;
            HasError = hasError;
        }

        public T Value { get; }

        public string ErrorMessage { get; }

        public bool HasError { get; }

        public bool IsOk { get { return !HasError; } }

        public static Result<T> Ok(T value)
        {
            return new Result<T>(value, null, false);
        }

        public static Result<T> Error(string errorMessage)
        {
            return new Result<T>(default(T), errorMessage, true);
        }
    }
}
