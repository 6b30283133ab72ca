namespace Ranorex.Mvvm.Binding
{
    /// <summary>
    /// Represents an <see cref="Bind{TTgt,TSrc}" /> for ints.
    /// </summary>
    public class IntBind<T> : Bind<int, T>
    {
        /// <summary>
        /// Only Create can build one, pairing the bind with an internal or external store.
        /// </summary>
        internal IntBind(IBindValueStore<T> store)
            : base(store)
        {

        }

        /// <summary>
        /// Creates a new instance of this int bind type using field as backing store.
        /// </summary>
        /// <param name="value">Source value to bind to</param>
        public static IntBind<T> Create(T value)
        {
            return new IntBind<T>(new InternalStore<T>(value));
        }

        /// <summary>
        /// Creates a new instance using the callbacks for getting and setting of the value.
        /// </summary>
        public static IntBind<T> Create(
            System.Func<T> getter,
            System.Action<T> setter)
        {
            // Both callbacks are stored; the getter is invoked once during construction to fill
            // IntermediateValue.
            return new IntBind<T>(new ExternalStore<T>(getter, setter));
        }

        /// <summary>
        /// Creates an link to the given <paramref name="linkTarget" />.
        /// Not recommended to call manually: Use extension methods from <see cref="IBindOwnerExtensions" />, <see cref="IBindLinkableExtensions" />.
        /// </summary>
        public IntBind<T> LinkWith(string propertyName, IBindLinkable linkTarget)
        {
            // The cast relies on LinkWithInternal returning this same instance.
            return (IntBind<T>)this.LinkWithInternal(propertyName, linkTarget);
        }
    }
}
