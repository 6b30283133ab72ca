using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ranorex.Plugin.Mobile.JalvaLor.Elements
{
    /// <summary>
    /// Builds virtual children for a given IUIElement.
    /// </summary>
    internal sealed class JsonVirtualUIBuilder : IVirtualUiBuilder
    {
        /// <summary>
        /// Creates a tree of virtual UI elements based on given json input.
        /// </summary>
        /// <param name="json">Json list of virtual UI element data.</param>
        /// <param name="virtualUiContainer">Element that hosts the virtual elements.</param>
        /// <returns>The created top level virtual UI elements.</returns>
        public IList<VirtualUiElement> Build(string json, GenericUiElement virtualUiContainer)
        {
            var allNodes = JsonConvert.DeserializeObject<List<VirtualUiElementData>>(json);
            var virtualUiElments = new List<VirtualUiElement>();

            foreach (var node in allNodes)
            {
                var element = CreateVirtualUiElement(node, virtualUiContainer, virtualUiContainer);
                virtualUiElments.Add(element);
            }

            return virtualUiElments;
        }

        /// <summary>
        /// Creates a virtual element and all of it's children virtual elements.
        /// </summary>
        /// <param name="currentDataElement">Virtual UI element data.</param>
        /// <param name="parent">Parent of the created element.</param>
        /// <param name="virtualElementContainer">Element that hosts the virtual elements.</param>
        /// <returns>Created virtual UI element based on given virtual UI element data.</returns>
        private VirtualUiElement CreateVirtualUiElement(VirtualUiElementData currentDataElement, MobileFlavorElement parent,
                                                        MobileFlavorElement virtualElementContainer)
        {
            var properties = new Dictionary<string, object>(currentDataElement.Properties, System.StringComparer.InvariantCultureIgnoreCase);
            var element = new VirtualUiElement(virtualElementContainer, parent, properties);

            if (currentDataElement.Children != null)
            {
                var children = new List<MobileFlavorElement>();
                foreach (var child in currentDataElement.Children)
                {
                    var vchild = CreateVirtualUiElement(child, element, virtualElementContainer);
                    children.Add(vchild);
                }

                element.VirtualChildren = children;
            }

            return element;
        }
    }
}
