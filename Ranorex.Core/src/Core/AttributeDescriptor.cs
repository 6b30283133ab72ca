using System;

namespace Ranorex.Core
{
    /// <summary>
    /// A container for information about an attribute.
    /// </summary>
    [Serializable]
    public class AttributeDescriptor : Descriptor
    {
        /// <summary>
        /// This is the base weight. ResolveWeight may replace it per element through the weight
        /// resolving events, but the field itself never changes.
        /// </summary>
        private readonly int weight;
        /// <summary>
        /// The shorter constructors pass int.MaxValue here, so the value is effectively not
        /// truncated.
        /// </summary>
        private int truncationLength;

        /// <summary>
        /// Creates a new instance of the AttributeDescriptor class with the provided name and type, allowing write access.
        /// </summary>
        /// <param name="name">The attribute’s name.</param>
        /// <param name="description">A description of the attribute.</param>
        /// <param name="valueType">The type of the attribute.</param>
        /// <param name="weight">The attribute's weight.</param>
        public AttributeDescriptor(string name, string description, Type valueType, int weight)
            : this(name, description, valueType, weight, true, int.MaxValue)
        {
        }

        /// <summary>
        /// Creates a new instance of the AttributeDescriptor class with the provided name and type, no weight and write access.
        /// </summary>
        public AttributeDescriptor(string name, string description, Type valueType)
            : this(name, description, valueType, 0)
        {
        }

        /// <summary>
        /// Creates a new instance of the AttributeDescriptor class with the provided name and type, possibly allowing write access.
        /// </summary>
        /// <param name="name">The attribute’s name.</param>
        /// <param name="description">A description of the attribute.</param>
        /// <param name="valueType">The type of the attribute.</param>
        /// <param name="weight">The attribute's weight.</param>
        /// <param name="readOnly">A boolean indicating whether the attribute value is read-only or not.</param>
        public AttributeDescriptor(string name, string description, Type valueType, int weight, bool readOnly)
            : this(name, description, valueType, weight, readOnly, int.MaxValue)
        {
        }

        /// <summary>
        /// Creates a new instance of the AttributeDescriptor class with the provided name and type, 
        /// possibly allowing write access and specifying the truncation length.
        /// </summary>
        /// <param name="name">The attribute’s name.</param>
        /// <param name="description">A description of the attribute.</param>
        /// <param name="valueType">The type of the attribute.</param>
        /// <param name="weight">The attribute's weight.</param>
        /// <param name="readOnly">A boolean indicating whether the attribute value is read-only or not.</param>
        /// <param name="truncationLength">The maximum length for the attribute value.</param>
        public AttributeDescriptor(string name, string description, Type valueType, int weight, bool readOnly, int truncationLength)
            : base(name, description)
        {
            ValueType = valueType;
            this.weight = weight;
            ReadOnly = readOnly;
            this.truncationLength = truncationLength;
        }

        /// <summary>
        /// Gets the type of the attribute.
        /// </summary>
        public Type ValueType { get; }

        /// <summary>
        /// Resolves the weight of the attribute.
        /// </summary>
        /// <param name="elem">The element to resolve the weight of.</param>
        /// <returns>The resolved weight.</returns>
        public int ResolveWeight(Element elem)
        {
            // The description lambda copes with a null element and a null FlavorElement, so it
            // never dereferences them.
            using (Ranorex.Libs.PerformanceLogger.Performance.ThreadScope(100, "AttributeDescriptor.ResolveWeight",
                _ => elem == null ? "no element" : elem.FlavorElement == null ? "no flavor" : elem.FlavorElement.GetType().Name)) {
                // The args start at the base weight. With a null element no event fires and the
                // base weight is returned unchanged.
                var args = new WeightResolvingEventArgs(elem, this);
                if (elem != null)
                {
                    // Instance handlers run before global ones and share one args object, so a
                    // global handler sees the weight an instance handler set and can overwrite it.
                    FireEvent(WeightResolving, args);
                    FireEvent(GlobalWeightResolving, args);
                }
                return args.Weight;
            }
        }

        void FireEvent(EventHandler<WeightResolvingEventArgs> handler, WeightResolvingEventArgs args)
        {
            if (handler != null)
            {
                // A throwing handler is reported at debug level and the exception is swallowed.
                // Any weight set before the throw is kept. Later subscribers of the same multicast
                // event are skipped.
                try
                {
                    handler(this, args);
                }
                catch (Exception ex)
                {
                    Report.DebugException(typeof(AttributeDescriptor).Name + "." + WeightResolving, "Error while executing resolve weight callback handler.", ex);
                }
            }
        }

        /// <summary>
        /// The event that is triggered when custom weight resolution for this attribute instance is required.
        /// </summary>
        /// <remarks>
        /// This handler gets invoked before <see cref="GlobalWeightResolving"/> is invoked
        /// </remarks>
        public event EventHandler<WeightResolvingEventArgs> WeightResolving;

        /// <summary>
        /// The event that is triggered when custom weight resolution for all attributes of all elements is required.
        /// </summary>
        ///<remarks>
        /// This handler gets invoked after <see cref="WeightResolving"/> is invoked
        /// </remarks>
        public static event EventHandler<WeightResolvingEventArgs> GlobalWeightResolving;

        /// <summary>
        /// Gives information about a repository attribute that needs its weight to be resolved.
        /// </summary>
        public class WeightResolvingEventArgs : EventArgs
        {
            /// <summary>
            /// Constructs a new instance of the <see cref="WeightResolvingEventArgs"/> class.
            /// </summary>
            public WeightResolvingEventArgs(Element elem, AttributeDescriptor descriptor)
            {
                Element = elem;
                Descriptor = descriptor;
                // Handlers can read this initial base weight and replace it.
                Weight = descriptor.weight;
            }

            /// <summary>
            /// Gets the element whose attribute weight is about to be resolved.
            /// </summary>
            public Element Element { get; }

            /// <summary>
            /// Gets the attribute descriptor whose weight is about to be resolved.
            /// </summary>
            public AttributeDescriptor Descriptor { get; }

            /// <summary>
            /// Gets or sets the weight to use for the current resolve.
            /// </summary>
            public int Weight { get; set; }
        }

        /// <summary>
        /// Gets a boolean value indicating whether the attribute is read-only or not.
        /// </summary>
        public bool ReadOnly { get; }

        /// <summary>
        /// Gets or sets the maximum length for the attribute value.
        /// </summary>
        public int TruncationLength
        {
            get { return this.truncationLength; }
            // Unlike the weight and ReadOnly, the truncation length can still be changed after
            // construction.
            set { this.truncationLength = value; }
        }

        /// <summary>
        /// Gets or sets the capability the attribute is associated with.
        /// </summary>
        public Capability Container { get; internal set; }
    }
}
