namespace Ranorex.Mvvm.Binding
{
    /// <summary>
    /// Represents an Bind for floats.
    /// </summary>
    public class FloatBind<T> : Bind<float, T>
    {
        /// <summary>
        /// Internal so instances come only from Create, which chooses the backing store.
        /// </summary>
        internal FloatBind(IBindValueStore<T> store)
            : base(store)
        {

        }

        /// <summary>
        /// Creates a new instance of this float bind type using field as backing store.
        /// </summary>
        /// <param name="value">Source value to bind to</param>
        public static FloatBind<T> Create(T value)
        {
            return new FloatBind<T>(new InternalStore<T>(value));
        }

        /// <summary>
        /// Creates a new instance using the callbacks for getting and setting of the value.
        /// </summary>
        public static FloatBind<T> Create(
            System.Func<T> getter,
            System.Action<T> setter)
        {
            // The getter runs once here already, via the base constructor's Update.
            return new FloatBind<T>(new ExternalStore<T>(getter, setter));
        }

        /// <summary>
        /// Creates an link to the given <paramref name="linkTarget" />.
        /// Not recommended to call manually: Use extension methods from <see cref="IBindOwnerExtensions" />, <see cref="IBindLinkableExtensions" />.
        /// </summary>
        public FloatBind<T> LinkWith(string propertyName, IBindLinkable linkTarget)
        {
            // Valid because LinkWithInternal returns this; errors raised before linking stay off
            // linkTarget.
            return (FloatBind<T>)this.LinkWithInternal(propertyName, linkTarget);
        }
    }
}
