namespace Ranorex.Mvvm.Binding
{
    /// <summary>
    /// Represents an Bind for strings.
    /// </summary>
    public class TextBind<T> : Bind<string, T>
    {
        /// <summary>
        /// Internal constructor; Create decides whether the value lives in the bind or behind
        /// callbacks.
        /// </summary>
        internal TextBind(IBindValueStore<T> store)
            : base(store)
        {

        }

        /// <summary>
        /// Creates a new instance of this string bind type using field as backing store.
        /// </summary>
        /// <param name="value">Source value to bind to</param>
        public static TextBind<T> Create(T value)
        {
            return new TextBind<T>(new InternalStore<T>(value));
        }

        /// <summary>
        /// Creates a new instance using the callbacks for getting and setting of the value.
        /// </summary>
        public static TextBind<T> Create(
            System.Func<T> getter,
            System.Action<T> setter)
        {
            // The setter is called only after ConvertBack succeeds; a failed conversion never
            // reaches it.
            return new TextBind<T>(new ExternalStore<T>(getter, setter));
        }

        /// <summary>
        /// Creates an link to the given <paramref name="linkTarget" />.
        /// Not recommended to call manually: Use extension methods from <see cref="IBindOwnerExtensions" />, <see cref="IBindLinkableExtensions" />.
        /// </summary>
        public TextBind<T> LinkWith(string propertyName, IBindLinkable linkTarget)
        {
            // Relies on LinkWithInternal returning this; chaining keeps the TextBind<T> type.
            return (TextBind<T>)this.LinkWithInternal(propertyName, linkTarget);
        }
    }
}
