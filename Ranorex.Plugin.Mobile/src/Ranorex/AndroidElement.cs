using Ranorex.Core;

namespace Ranorex
{
    /// <summary>
    /// Adapter for a UI element of an Android app (elements with the <c>AndroidElement</c> capability of the mobile plug-in).
    /// </summary>
    public class AndroidElement : Ranorex.Adapter
    {
        /// <exclude />
        protected AndroidElement()
            : base()
        {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>AndroidElement</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        public AndroidElement(Element element)
            : base(element)
        {
        }

        /// <inheritdoc />
        protected override string[] RequiredCapabilities
        {
            get { return new string[] { "androidelement" }; }
        }
    }
}
