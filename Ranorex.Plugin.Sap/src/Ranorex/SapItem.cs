namespace Ranorex
{
    /// <summary>
    /// Adapter class for the display scope of SapItem.
    /// </summary>
    public class SapItem : Adapter
    {
        /// <summary>
        /// Creates an empty adapter.
        /// </summary>
        protected SapItem()
        {
        }

        /// <summary>
        /// Creates an adapter for the specified element.
        /// </summary>
        /// <param name="element">The element.</param>
        public SapItem(Ranorex.Core.Element element) : base(element)
        {
        }

        /// <summary>
        /// Gets the column id.
        /// </summary>
        public virtual string ColId { get { return base.GetAttributeValue<string>("colid"); } }

        /// <summary>
        /// Gets the color.
        /// </summary>
        public virtual string Color { get { return base.GetAttributeValue<string>("color"); } }

        /// <summary>
        /// Gets the icon.
        /// </summary>
        public virtual string Icon { get { return base.GetAttributeValue<string>("icon"); } }

        /// <summary>
        /// Gets the item id.
        /// </summary>
        public virtual string ItemId { get { return base.GetAttributeValue<string>("itemid"); } }

        /// <summary>
        /// Gets the state.
        /// </summary>
        public virtual string State { get { return base.GetAttributeValue<string>("state"); } }

        /// <summary>
        /// Gets the tooltip.
        /// </summary>
        public virtual string ToolTip { get { return base.GetAttributeValue<string>("tooltip"); } }

        /// <summary>
        /// Gets the type.
        /// </summary>
        public virtual string Type { get { return base.GetAttributeValue<string>("type"); } }

        /// <summary>
        /// Performs a double click on the item.
        /// </summary>
        public virtual void PerformDoubleClick()
        {
            base.Element.InvokeAction("performdoubleclick", new object[0]);
        }

        /// <summary>
        /// The required capabilities.
        /// </summary>
        protected override string[] RequiredCapabilities { get { return new string[] { "sapitem" }; } }

        /// <summary>
        /// Converts a path to an adapter.
        /// </summary>
        public static implicit operator SapItem(string path)
        {
            return FromPath(path);
        }

        /// <summary>
        /// Creates an adapter from a path.
        /// </summary>
        public static SapItem FromPath(string path)
        {
            return new SapItem(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Converts an element to an adapter.
        /// </summary>
        public static implicit operator SapItem(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }

        /// <summary>
        /// Creates an adapter from an element.
        /// </summary>
        public static SapItem FromElement(Ranorex.Core.Element element)
        {
            return new SapItem(element);
        }
    }
}
