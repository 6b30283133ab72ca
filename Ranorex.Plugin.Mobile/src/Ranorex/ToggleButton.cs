using Ranorex.Core;

namespace Ranorex
{
    /// <summary>
    /// Adapter for a toggle button of a mobile app (elements with the <c>ToggleButton</c> capability of the mobile plug-in).
    /// </summary>
    public class ToggleButton : Ranorex.Adapter
    {
        /// <exclude />
        protected ToggleButton()
            : base()
        {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>ToggleButton</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        public ToggleButton(Element element)
            : base(element)
        {
        }

        /// <inheritdoc />
        protected override string[] RequiredCapabilities
        {
            get { return new string[] { "togglebutton" }; }
        }
    }
}
