/*
 * Maps the property dictionary of a web DOM element to Ranorex terms: the role is always Unknown,
 * the rectangle always empty and no properties are added, while the element id is read from the
 * "RxID" property through the base class helper. Capabilities are a web element and a mobile UI
 * element capability, led by a tag-specific one when the element engine has it.
 */
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;
using Ranorex.Plugin.Mobile.PlatformComponents;
using Ranorex.Plugin.Mobile.PlatformComponents.Conversion;
using RxCapabilities = Ranorex.Plugin.Mobile.JalvaLor.Capabilities;

namespace Ranorex.Plugin.Mobile.JalvaLor.Conversion
{

    internal sealed class DomElementConversion : ConversionBase, IPlatformRanorexConversion
    {
        private static readonly Capability MobileUiElementCap = new Mobile.Capabilities.MobileUiElementCapability();
        private const string DomIdAttName = "RxID";
        private static readonly RxCapabilities.NamedCapability WebElementCap = new RxCapabilities.NamedCapability("webelement");


        #region IRanorexConversion Members

        public Role GetRanorexRole(Dictionary<string, object> properties)
        {
            return Role.Unknown;
        }

        public List<Capability> GetCapabilities(Dictionary<string, object> dictionary)
        {
            var ret = new List<Capability> { WebElementCap, MobileUiElementCap };
            // A TagName of "INPUT" looks up "inputtag"; if found, it is inserted first so it leads
            // the list. A missing TagName key makes the dictionary indexer throw.
            string tagSpecificCap = ((string)dictionary["TagName"]).ToLowerInvariant() + "tag";
            if (ElementEngine.Instance.Capabilities.ContainsKey(tagSpecificCap))
            {
                ret.Insert(0, ElementEngine.Instance.Capabilities[tagSpecificCap]);
            }
            return ret;
        }

        public override Rectangle GetElementRectangle(Dictionary<string, object> properties)
        {
            return Rectangle.Empty;
        }

        public override long GetElementId(Dictionary<string, object> properties)
        {
            return GetElementIdInternal(properties, DomIdAttName);
        }

        public void AddAdditionalProperties(ref Dictionary<string, object> dictionary)
        {
            
        }

        #endregion
    }

}
