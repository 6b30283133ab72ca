using Ranorex.Core;

namespace Ranorex
{
    /// <summary>
    /// Adapter for a web document shown in a mobile app (elements with the <c>MobileWebDocument</c> capability of the mobile plug-in).
    /// </summary>
    public class MobileWebDocument : Ranorex.Adapter
    {
        /// <exclude />
        protected MobileWebDocument()
            : base()
        {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>MobileWebDocument</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        public MobileWebDocument(Element element)
            : base(element)
        {
        }

        /// <inheritdoc />
        protected override string[] RequiredCapabilities
        {
            get { return new string[] { "mobilewebdocument" }; }
        }
    }
}
