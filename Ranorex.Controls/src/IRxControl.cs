namespace Ranorex.Controls
{
    /// <summary>
    /// A control that shows an element below a root element; its events pass itself as sender.
    /// </summary>
    public interface IRxControl
    {
        Ranorex.Core.Element CurrentElement { get; }

        Ranorex.Core.Element CurrentRoot { get; }
    }
}
