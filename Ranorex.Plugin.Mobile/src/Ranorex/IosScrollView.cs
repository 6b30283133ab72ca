using Ranorex.Core;

namespace Ranorex
{
    /// <summary>
    /// Adapter for a scroll view of an iOS app (elements with the <c>IosScrollView</c> capability of the mobile plug-in).
    /// </summary>
    public class IosScrollView : Ranorex.Adapter
    {
        /// <exclude />
        protected IosScrollView()
            : base()
        {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>IosScrollView</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        public IosScrollView(Element element)
            : base(element)
        {
        }

        /// <inheritdoc />
        protected override string[] RequiredCapabilities
        {
            get { return new string[] { "iosscrollview" }; }
        }
    }
}
