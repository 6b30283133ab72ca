using Accessibility;

using Ranorex.Core;

namespace Ranorex.Plugin
{
    /// <summary>
    /// The Edge browser provides tooltip css properties via an accessible without
    /// name or description. This class works around this issue.
    /// </summary>
    internal class FakeEdgePopupFlavorElement : MsaaFlavorElement
    {
        public FakeEdgePopupFlavorElement(IAccessible accessible)
            : base(accessible, 0, new BucketInfo(null))
        {

        }

        #region Recorder Support

        /// <inheritdoc />
        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            base.GetElementCapabilities(parent, out role, out capabilities, out preferredCap);
            role = Role.Container;
        }

        #endregion

        #region Attribute Handling

        /// <inheritdoc />
        public override object GetAttributeValue(Element element, string name)
        {
            if(name == "caption")
            {
                return "dropdown";
            }
            if(name == "accessiblename")
            {
                return null;
            }
            return base.GetAttributeValue(element, name);
        }

        #endregion
    }
}
