namespace Ranorex.Plugin.Mobile.JalvaLor.Elements
{
    /// <summary>
    /// A child inside an element (e.g. a DOM node) that the device knows by its id.
    /// </summary>
    internal interface IChildElementWithId
    {
        long Id { get; }
    }
}
