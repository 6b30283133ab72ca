using Ranorex.Core;

namespace Ranorex
{
    /// <summary>
    /// Adapter for a UI element of an iOS app (elements with the <c>IosElement</c> capability of the mobile plug-in).
    /// </summary>
    public class IosElement : Ranorex.Adapter
    {
        /// <exclude />
        protected IosElement()
            : base()
        {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>IosElement</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        public IosElement(Element element)
            : base(element)
        {
        }

        /// <inheritdoc />
        protected override string[] RequiredCapabilities
        {
            get { return new string[] { "ioselement" }; }
        }
    }
}
