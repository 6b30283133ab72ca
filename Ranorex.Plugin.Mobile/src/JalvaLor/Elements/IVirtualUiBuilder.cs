/*
 * Declares building virtual UI elements from a JSON string beneath a given container element.
 */
using System.Collections.Generic;

namespace Ranorex.Plugin.Mobile.JalvaLor.Elements
{
    internal interface IVirtualUiBuilder
    {
        IList<VirtualUiElement> Build(string json, GenericUiElement virtualUiContainer);
    }
}
