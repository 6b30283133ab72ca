using Ranorex.Core;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Flavor element of an ORACLE graphics group (oracle.graphics.vgs.ui.Group) drawn on a form: a
    /// container of the drawn items and components that lie inside its rectangle.
    /// </summary>
    public class OraGroupFlavorElement : OraDrawnFlavorElement
    {
        internal OraGroupFlavorElement(AwtFlavorElement container, JavaObjectWrapper itemObject)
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
            return new object[] { "oragroup", ItemObject.ObjectId };
        }
    }
}
