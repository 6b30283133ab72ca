using System;

namespace Ranorex.Common.Types
{
    /// <summary>
    /// The result of an operation: either an ok value of type <typeparamref name="T"/> or an error of
    /// type <typeparamref name="O"/>.
    /// </summary>
    [Serializable]
    public class Res<T, O>
    {
        private readonly T okValue;
        private readonly O errorValue;

        private Res(T ok, O err, bool isOk)
        {
            okValue = ok;
            errorValue = err;
            IsOk = isOk;
        }

        public static Res<T, O> FromOk(T value)
        {
            return new Res<T, O>(value, default(O), true);
        }

        public static Res<T, O> FromErr(O errorValue)
        {
            return new Res<T, O>(default(T), errorValue, false);
        }

        /// <summary>
        /// Lets an ok result built by <see cref="Res.Ok{T}"/> stand for a result of any error type.
        /// </summary>
        /// <exception cref="InvalidCastException">When <paramref name="ok"/> is an error.</exception>
        public static implicit operator Res<T, O>(Res<T, Unit> ok)
        {
            if (ok.IsErr)
                throw new InvalidCastException("Only an ok result converts to another error type.");
            return FromOk(ok.okValue);
        }

        public bool IsOk { get; }

        public bool IsErr => !IsOk;

        /// <summary>
        /// The ok value; present exactly when <see cref="IsOk"/>, even if the value is null.
        /// </summary>
        public Opt<T> Ok => IsOk ? new Opt<T>(okValue, true) : Opt<T>.None;

        /// <summary>
        /// The error; present exactly when <see cref="IsErr"/>.
        /// </summary>
        public Opt<O> Err => IsErr ? new Opt<O>(errorValue, true) : Opt<O>.None;

        /// <summary>
        /// This error as a result of another ok type.
        /// </summary>
        /// <exception cref="InvalidOperationException">When this result is ok.</exception>
        public Res<TOther, O> FromErr<TOther>()
        {
            if (IsOk)
                throw new InvalidOperationException("An ok result has no error to pass on.");
            return Res<TOther, O>.FromErr(errorValue);
        }

        /// <summary>
        /// This error if this is one, else <paramref name="other"/>: combines results that must all be ok.
        /// </summary>
        public Res<TOther, O> And<TOther>(Res<TOther, O> other)
        {
            return IsErr ? FromErr<TOther>() : other;
        }

        public override string ToString()
        {
            return IsOk ? string.Format("Ok({0})", okValue) : string.Format("Error({0})", errorValue);
        }
    }

    /// <summary>
    /// Builds <see cref="Res{T,O}"/> values when one side's type is fixed: Res&lt;E&gt;.Ok(v) gives
    /// Res&lt;V,E&gt;, Res&lt;V&gt;.Err(e) gives Res&lt;V,E&gt;.
    /// </summary>
    public static class Res<X>
    {
        public static Res<T, X> Ok<T>(T value)
        {
            return Res<T, X>.FromOk(value);
        }

        public static Res<X, O> Err<O>(O errorValue)
        {
            return Res<X, O>.FromErr(errorValue);
        }
    }

    /// <summary>
    /// Builds <see cref="Res{T,O}"/> values with both types inferred: an ok result converts to any
    /// error type, an error result is of ok type <see cref="Unit"/> (use FromErr to change it).
    /// </summary>
    public static class Res
    {
        public static Res<T, Unit> Ok<T>(T value)
        {
            return Res<T, Unit>.FromOk(value);
        }

        public static Res<Unit, O> Err<O>(O errorValue)
        {
            return Res<Unit, O>.FromErr(errorValue);
        }
    }
}
