using System;

namespace Ranorex.Mvvm.Binding
{
    /// <summary>
    /// Creates <see cref="TextBind{T}"/> instances.
    /// </summary>
    public static class TextBind
    {
        /// <summary>
        /// Creates a new string binding using field as backing store.
        /// </summary>
        /// <typeparam name="T">Source value to bind to.</typeparam>
        /// <param name="value">Initial value</param>
        public static TextBind<T> Create<T>(T value)
        {
            // These non-generic factories let T be inferred from the argument, which
            // TextBind<T>.Create cannot do.
            return TextBind<T>.Create(value);
        }

        /// <summary>
        /// Creates a new string binding using the callbacks for getting and setting of the value.
        /// </summary>
        /// <typeparam name="T">Source value to bind to.</typeparam>
        /// <param name="getter">Callback for getting value</param>
        /// <param name="setter">Callback for setting value.</param>
        public static TextBind<T> Create<T>(Func<T> getter, Action<T> setter)
        {
            // The getter is already called once during creation, since the Bind constructor reads
            // the store, so it must be ready to return a value.
            return TextBind<T>.Create(getter, setter);
        }
    }

    /// <summary>
    /// Creates <see cref="FloatBind{T}"/> instances.
    /// </summary>
    public static class FloatBind
    {
        /// <summary>
        /// Creates a new float binding using field as backing store.
        /// </summary>
        public static FloatBind<T> Create<T>(T value)
        {
            // Field-backed: the bind keeps its own copy, so later reassignment of the caller's
            // variable is not seen.
            return FloatBind<T>.Create(value);
        }

        /// <summary>
        /// Creates a new float binding using the callbacks for getting and setting of the value.
        /// </summary>
        public static FloatBind<T> Create<T>(Func<T> getter, Action<T> setter)
        {
            return FloatBind<T>.Create(getter, setter);
        }
    }

    /// <summary>
    /// Creates <see cref="DoubleBind{T}"/> instances.
    /// </summary>
    public static class DoubleBind
    {
        /// <summary>
        /// Creates a new double binding using field as backing store.
        /// </summary>
        public static DoubleBind<T> Create<T>(T value)
        {
            return DoubleBind<T>.Create(value);
        }

        /// <summary>
        /// Creates a new double binding using the callbacks for getting and setting of the value.
        /// </summary>
        public static DoubleBind<T> Create<T>(Func<T> getter, Action<T> setter)
        {
            // Every read of Value calls the getter again; the bind caches only the converted
            // IntermediateValue.
            return DoubleBind<T>.Create(getter, setter);
        }
    }

    /// <summary>
    /// Creates IntBind instances.
    /// </summary>
    public static class IntBind
    {
        /// <summary>
        /// Creates a new int binding using field as backing store.
        /// </summary>
        public static IntBind<T> Crete<T>(T value)
        {
            return IntBind<T>.Create(value);
        }

        /// <summary>
        /// Creates a new int binding using field as backing store.
        /// </summary>
        public static IntBind<T> Create<T>(T value)
        {
            return IntBind<T>.Create(value);
        }

        /// <summary>
        /// Creates a new int binding using the callbacks for getting and setting of the value.
        /// </summary>
        public static IntBind<T> Create<T>(Func<T> getter, Action<T> setter)
        {
            return IntBind<T>.Create(getter, setter);
        }
    }
}
