using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace Ranorex.Plugin.Wpf.Core.Collections
{
    /// <summary>
    /// A <see cref="WeakReference"/> to be used as the key of a weak dictionary.
    /// </summary>
    /// <typeparam name="T">The type of the target.</typeparam>
    internal struct WeakKeyReference<T> : IWeakKeyReference<T>, IEquatable<WeakKeyReference<T>>, IEquatable<DeadReference<T>> where T : class
    {
        #region Private Read-Only Fields

        /// <summary>
        /// The hash code of the target.
        /// </summary>
        private readonly int hashCode;

        /// <summary>
        /// The target.
        /// </summary>
        public WeakReference KeyRef { get; }

        #endregion

        /// <param name="target">The object to be tracked.</param>
        public WeakKeyReference([DisallowNull] T target)
        {
            // Because of this check, every dictionary operation on a null key throws
            // ArgumentNullException.
            if (target == null)
                throw new ArgumentNullException(nameof(target));
            // The hash is captured up front so the entry stays in the same bucket after the target
            // is collected. A key's hash code must therefore not change while it is stored.
            hashCode = target.GetHashCode();
            // This is a non-generic WeakReference. TryGetTarget below goes through the extension
            // method that casts Target to T.
            KeyRef = new WeakReference(target);
        }

        /// <inheritdoc/>
        public int GetTargetHashCode() => hashCode;

        /// <inheritdoc/>
        public bool TryGetTarget(out T target) => KeyRef.TryGetTarget(out target);

        /// <inheritdoc/>
        public override int GetHashCode() => hashCode;

        /// <inheritdoc/>
        public override bool Equals(object obj) => (obj is WeakKeyReference<T> reference) ? Equals(reference) : (obj is DeadReference<T> deadReference) && Equals(deadReference);

        /// <inheritdoc/>
        public bool Equals(WeakKeyReference<T> other) => Equals(KeyRef, other.KeyRef) || KeyRef.TryGetTarget(out T expired) && other.KeyRef.TryGetTarget(out T live) && Equals(expired, live);

        /// <inheritdoc/>
        public bool Equals(DeadReference<T> other) => !TryGetTarget(out T _) && (GetTargetHashCode() == other.GetTargetHashCode());
    }

    /// <summary>
    /// A <see cref="DeadReference{T}"/> matches with <see cref="WeakKeyReference{T}"/> if they have the same <see cref="DeadReference{T}.GetTargetHashCode"/>
    /// </summary>
    internal struct DeadReference<T> : IWeakKeyReference<T>, IEquatable<WeakKeyReference<T>>, IEquatable<DeadReference<T>> where T : class
    {
        #region Private Read-Only Fields

        /// <summary>
        /// The hash code of the dead object.
        /// </summary>
        private readonly int hashCode;

        #endregion

        /// <param name="other">The dead reference whose hash code is to be persisted.</param>
        public DeadReference([DisallowNull] IWeakKeyReference<T> other)
        {
            if (other == null)
                throw new ArgumentNullException(nameof(other));
            // Only a reference whose target is already collected can become a DeadReference. A
            // live one throws InvalidOperationException.
            if (other.TryGetTarget(out _))
                throw new InvalidOperationException("other is still alive");
            // Only the hash survives, so this matches any collected WeakKeyReference with the same
            // target hash code.
            hashCode = other.GetTargetHashCode();
        }

        /// <inheritdoc/>
        public int GetTargetHashCode() => hashCode;

        /// <inheritdoc/>
        public bool TryGetTarget(out T target)
        {
            // A DeadReference never has a target.
            target = null;
            return false;
        }

        /// <inheritdoc/>
        public override int GetHashCode() => hashCode;

        /// <inheritdoc/>
        [SuppressMessage("Design", "CA1065:Do not raise exceptions in unexpected locations", Justification = "Per documented behavior of .NET, do not throw.")]
        public override bool Equals(object obj) => obj is WeakKeyReference<T> key ? Equals(key) : obj is DeadReference<T> dead && Equals(dead);

        /// <inheritdoc/>
        public bool Equals(WeakKeyReference<T> other) => other.Equals(this);

        /// <inheritdoc/>
        public bool Equals(DeadReference<T> other) => hashCode == other.hashCode;
    }

    /// <summary>
    /// Special extension to <see cref="WeakReference"/> to allow easier clean-up when dealing with a <see cref="WeakReference"/> that might expire.
    /// </summary>
    internal static class WeakReferenceExtensions
    {
        /// <summary>
        /// An extension to the weak reference class to get its target as <typeparamref name="T"/>.
        /// </summary>
        /// <remarks>Unfortunately inconsistent because it returns default on a false value and can sometimes return
        /// null, which is legitimate test. Documentation needs to explicit state the test to determine failure.</remarks>
        /// <typeparam name="T">The type of the value to get from the reference.</typeparam>
        /// <returns>False if <paramref name="proxy"/> is not valid, true otherwise. Assignment of <see langword="null"/> to
        /// <paramref name="value"/> if no value is contained within <paramref name="proxy"/>.</returns>
        [SuppressMessage("Naming", "CA1716:Identifiers should not match keywords", Justification = "Passing value through function call explicitly.")]
        public static bool TryGetTarget<T>(this WeakReference proxy, out T value)
        {
            // When the reference is not alive, value is default and the result is false.
            if (proxy.IsAlive)
                try
                {
                    // Reading Target can throw InvalidOperationException. That case is caught and
                    // reported as no target.
                    value = (T)proxy.Target;
                    return true;
                }
                catch (InvalidOperationException) { }
            value = default;
            return false;
        }
    }
}
