namespace Ranorex.Plugin.Mobile.JalvaLor.Elements
{
    /// <summary>
    /// An element that the device knows by its id.
    /// </summary>
    internal interface IElementWithId
    {
        long Id { get; }
    }
}
