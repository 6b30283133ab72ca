using Ranorex.Core;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Flavor element of an ORACLE graphics frame (oracle.graphics.vgs.ui.Frame) drawn on a form: a
    /// container of the drawn items and components that lie inside its rectangle.
    /// </summary>
    public class OraFrameFlavorElement : OraDrawnFlavorElement
    {
        internal OraFrameFlavorElement(AwtFlavorElement container, JavaObjectWrapper itemObject)
            : base(container, itemObject)
        {
        }

        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            role = Role.Container;
            capabilities = new string[0];
            preferredCap = role.Name;
        }

        protected override object[] GetRuntimeTokenValues()
        {
            return new object[] { "oraframe", ItemObject.ObjectId };
        }
    }
}
