namespace Ranorex
{
    /// <summary>
    /// Adapter class for the display scope of SapElement.
    /// </summary>
    public class SapElement : Adapter
    {
        /// <summary>
        /// Creates an empty adapter.
        /// </summary>
        protected SapElement()
        {
        }

        /// <summary>
        /// Creates an adapter for the specified element.
        /// </summary>
        /// <param name="element">The element.</param>
        public SapElement(Ranorex.Core.Element element) : base(element)
        {
        }

        /// <summary>
        /// Gets whether the element is changeable.
        /// </summary>
        public virtual bool Changeable { get { return base.GetAttributeValue<bool>("changeable"); } }

        /// <summary>
        /// Gets the icon name.
        /// </summary>
        public virtual string IconName { get { return base.GetAttributeValue<string>("iconname"); } }

        /// <summary>
        /// Gets whether the element was modified.
        /// </summary>
        public virtual bool Modified { get { return base.GetAttributeValue<bool>("modified"); } }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public virtual string Name { get { return base.GetAttributeValue<string>("name"); } }

        /// <summary>
        /// Gets the text.
        /// </summary>
        public virtual string Text { get { return base.GetAttributeValue<string>("text"); } }

        /// <summary>
        /// Gets the tooltip.
        /// </summary>
        public virtual string Tooltip { get { return base.GetAttributeValue<string>("tooltip"); } }

        /// <summary>
        /// Gets the type.
        /// </summary>
        public virtual string Type { get { return base.GetAttributeValue<string>("type"); } }

        /// <summary>
        /// Shows the context menu.
        /// </summary>
        public virtual void ShowContextMenu()
        {
            base.Element.InvokeAction("showcontextmenu", new object[0]);
        }

        /// <summary>
        /// The required capabilities.
        /// </summary>
        protected override string[] RequiredCapabilities { get { return new string[] { "sapelement" }; } }

        /// <summary>
        /// Converts a path to an adapter.
        /// </summary>
        public static implicit operator SapElement(string path)
        {
            return FromPath(path);
        }

        /// <summary>
        /// Creates an adapter from a path.
        /// </summary>
        public static SapElement FromPath(string path)
        {
            return new SapElement(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Converts an element to an adapter.
        /// </summary>
        public static implicit operator SapElement(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }

        /// <summary>
        /// Creates an adapter from an element.
        /// </summary>
        public static SapElement FromElement(Ranorex.Core.Element element)
        {
            return new SapElement(element);
        }
    }
}
