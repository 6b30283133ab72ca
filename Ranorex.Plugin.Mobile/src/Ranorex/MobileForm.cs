using Ranorex.Core;

namespace Ranorex
{
    /// <summary>
    /// Adapter for a form of a mobile app (elements with the <c>MobileForm</c> capability of the mobile plug-in).
    /// </summary>
    public class MobileForm : Ranorex.Adapter
    {
        /// <exclude />
        protected MobileForm()
            : base()
        {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>MobileForm</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        public MobileForm(Element element)
            : base(element)
        {
        }

        /// <inheritdoc />
        protected override string[] RequiredCapabilities
        {
            get { return new string[] { "mobileform" }; }
        }
    }
}
