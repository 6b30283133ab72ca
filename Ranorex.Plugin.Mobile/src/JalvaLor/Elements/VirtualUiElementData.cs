using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ranorex.Plugin.Mobile.JalvaLor.Elements
{
    /// <summary>
    /// Representation of Virtual UI element data that other platforms can create
    /// and use. This class is slightly different version of our virtual UI element
    /// since we still need to store children elements in a special way and we
    /// don't want to have AdHoc elements with plenty of properties.
    /// </summary>
    internal sealed class VirtualUiElementData
{
    public Dictionary<string, object> Properties { get; set; }

    public List<VirtualUiElementData> Children { get; set; }
}
}
