using Ranorex.Core;

namespace Ranorex
{
    /// <summary>
    /// Adapter for a UI element of a mobile app (elements with the <c>MobileUiElement</c> capability of the mobile plug-in).
    /// </summary>
    public class MobileUiElement : Ranorex.Adapter
    {
        /// <exclude />
        protected MobileUiElement()
            : base()
        {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>MobileUiElement</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        public MobileUiElement(Element element)
            : base(element)
        {
        }

        /// <inheritdoc />
        protected override string[] RequiredCapabilities
        {
            get { return new string[] { "mobileuielement" }; }
        }
    }
}
