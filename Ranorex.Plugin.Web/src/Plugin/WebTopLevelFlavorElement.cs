/*
 * Top-level IE window reported as a container with no capabilities, whose caption is always
 * "selectbox".
 */
using Ranorex.Core;
using System;
using Ranorex.Core.WinApi;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Represents the flavor-specific implementation for web topLevelDocuments elements.
    /// </summary>
    public class WebTopLevelFlavorElement : Win32FlavorElement
    {
        public WebTopLevelFlavorElement(IntPtr handle)
            :base(handle)
        {
        }

        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            role = Role.Container;
            capabilities = new string[] {};
            preferredCap = "container";
        }

        public override object GetAttributeValue(Element element, string name)
        {
            if (name == "caption")
            {
                return "selectbox";
            }

            return base.GetAttributeValue(element, name);
        }
        
        /// <summary>
        /// Compares window handles whenever the other element has a win32 equivalent, whatever its
        /// flavor; otherwise the base comparison is used.
        /// </summary>
        public override bool IsEqual(FlavorElement flavorElem)
        {
            var win32FlavorElement = flavorElem.AsEquivalentWin32FlavorElement();
            if (win32FlavorElement != null)
            {
                return this.Handle == win32FlavorElement.Handle;
            }
            
            return base.IsEqual(flavorElem);
        }
    }
}
