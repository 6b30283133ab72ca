/*
 * Wraps a Win32 flavor element for a Firefox drop-down popup window so that it appears in the
 * firefoxweb flavor as a container. Geometry, state, focus, actions, attribute writes and
 * replacement checks all pass straight through to the wrapped element. Only the caption of a
 * container element is overridden, and the element reports no capabilities, never scrolls itself
 * into view and returns an empty child lineage from any point.
 */
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;
using Ranorex.Core.Injection;
using Win = Ranorex.Core.WinApi;
using Ranorex;

namespace Ranorex.Plugin
{
    public class FirefoxDropDownFlavorElement : FlavorElement
    {
        /// <summary>
        /// The Win32 element of the popup window, set once in the constructor and used by every
        /// delegated member.
        /// </summary>
        private readonly Win32FlavorElement wfe;

        public FirefoxDropDownFlavorElement(Win32FlavorElement wfe) : base("firefoxweb")
        {
            this.wfe = wfe;
        }

        #region Implementations of abstract members from FlavorElement
        public override Rectangle ElementRectangle
        {
            get { return wfe.ElementRectangle; }
        }

        public override bool Enabled
        {
            get { return wfe.Enabled; }
        }

        public override bool HasFocus
        {
            get { return wfe.HasFocus; }
        }

        public override bool IsClientRectangle
        {
            get { return wfe.IsClientRectangle; }
        }

        public override bool Valid
        {
            get { return wfe.Valid; }
        }

        public override bool Visible
        {
            get { return wfe.Visible; }
        }

        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            role = Role.Container;
            capabilities = new string[] { };
            preferredCap = null;
        }

        public override object GetAttributeValue(Element element, string name)
        {
            // Only the caption of a container is replaced with a fixed text; every other
            // attribute, and the caption of any other role, is read from the wrapped element.
            if (element.Role == Role.Container && name == "caption")
                return "dropdown";
            return wfe.GetAttributeValue(element, name);
        }

        public override bool EnsureVisible()
        {
            // Always reports failure; nothing is brought to the foreground.
            return false;
        }

        public override void Focus()
        {
            wfe.Focus();
        }

        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            refineMode = FindRefineMode.SearchAll;
            return new LinkedList<FlavorElement>();
        }

        public override object InvokeAction(Element element, string name, object[] args)
        {
            return wfe.InvokeAction(element, name, args);
        }

        public override void SetAttributeValue(Element element, string name, object value)
        {
            wfe.SetAttributeValue(element, name, value);
        }

        public override bool CanReplace(FlavorElement elem)
        {
            return wfe.CanReplace(elem);
        }

        protected override object[] GetRuntimeTokenValues()
        {
            // The identity is the wrapped window handle plus a fixed marker string, so two
            // wrappers of the same handle yield equal token values.
            return new object[] { wfe.Handle, "firefox" };
        }
        #endregion
    }
}
