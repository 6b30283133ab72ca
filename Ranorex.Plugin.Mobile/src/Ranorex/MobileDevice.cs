using Ranorex.Core;

namespace Ranorex
{
    /// <summary>
    /// Adapter for a mobile device (elements with the <c>MobileDevice</c> capability of the mobile plug-in).
    /// </summary>
    public class MobileDevice : Ranorex.Adapter
    {
        /// <exclude />
        protected MobileDevice()
            : base()
        {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>MobileDevice</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        public MobileDevice(Element element)
            : base(element)
        {
        }

        /// <inheritdoc />
        protected override string[] RequiredCapabilities
        {
            get { return new string[] { "mobiledevice" }; }
        }
    }
}
