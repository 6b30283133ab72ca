namespace Ranorex.Mvvm.Binding
{
    /// <summary>
    /// Represents an Bind for doubles.
    /// </summary>
    public class DoubleBind<T> : Bind<double, T>
    {
        /// <summary>
        /// Constructed only through Create; the base constructor converts the initial source value
        /// immediately.
        /// </summary>
        internal DoubleBind(IBindValueStore<T> store)
            : base(store)
        {

        }

        /// <summary>
        /// Creates a new instance of this double bind type using field as backing store.
        /// </summary>
        /// <param name="value">Source value to bind to</param>
        public static DoubleBind<T> Create(T value)
        {
            // The bind owns this copy of value; the caller's variable is not updated by later
            // sets.
            return new DoubleBind<T>(new InternalStore<T>(value));
        }

        /// <summary>
        /// Creates a new instance using the callbacks for getting and setting of the value.
        /// </summary>
        public static DoubleBind<T> Create(
            System.Func<T> getter,
            System.Action<T> setter)
        {
            return new DoubleBind<T>(new ExternalStore<T>(getter, setter));
        }

        /// <summary>
        /// Creates an link to the given <paramref name="linkTarget" />.
        /// Not recommended to call manually: Use extension methods from <see cref="IBindOwnerExtensions" />, <see cref="IBindLinkableExtensions" />.
        /// </summary>
        public DoubleBind<T> LinkWith(string propertyName, IBindLinkable linkTarget)
        {
            // Returns this instance retyped for chaining; the property name becomes the one
            // reported to linkTarget.
            return (DoubleBind<T>)this.LinkWithInternal(propertyName, linkTarget);
        }
    }
}
