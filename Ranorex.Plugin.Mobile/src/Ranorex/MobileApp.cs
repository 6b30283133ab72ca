using Ranorex.Core;

namespace Ranorex
{
    /// <summary>
    /// Adapter for a mobile app (elements with the <c>MobileApp</c> capability of the mobile plug-in).
    /// </summary>
    public class MobileApp : Ranorex.Adapter
    {
        /// <exclude />
        protected MobileApp()
            : base()
        {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>MobileApp</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        public MobileApp(Element element)
            : base(element)
        {
        }

        /// <inheritdoc />
        protected override string[] RequiredCapabilities
        {
            get { return new string[] { "mobileapp" }; }
        }
    }
}
