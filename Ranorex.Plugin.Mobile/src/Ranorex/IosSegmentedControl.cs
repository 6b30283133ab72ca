using Ranorex.Core;

namespace Ranorex
{
    /// <summary>
    /// Adapter for a segmented control of an iOS app (elements with the <c>IosSegmentedControl</c> capability of the mobile plug-in).
    /// </summary>
    public class IosSegmentedControl : Ranorex.Adapter
    {
        /// <exclude />
        protected IosSegmentedControl()
            : base()
        {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>IosSegmentedControl</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        public IosSegmentedControl(Element element)
            : base(element)
        {
        }

        /// <inheritdoc />
        protected override string[] RequiredCapabilities
        {
            get { return new string[] { "iossegmentedcontrol" }; }
        }
    }
}
