using Ranorex.Core;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Flavor element of an ORACLE Forms prompt item (oracle.forms.handler.PromptItem): the label of a
    /// text field, recorded as the text field itself (see OraDrawnFlavorElement.AddAwtChildComponents).
    /// </summary>
    public class OraTextFieldLabelFlavorElement : AwtFlavorElement
    {
        internal OraTextFieldLabelFlavorElement(AwtFlavorElement container, JavaObjectWrapper itemObject)
            : base(itemObject, container, container.RootContainerFlavorElement, -1)
        {
        }

        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            base.GetElementCapabilities(parent, out role, out capabilities, out preferredCap);
            role = Role.Text;
        }
    }
}
