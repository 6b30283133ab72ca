using System.Drawing;

namespace Ranorex.Controls.Components
{
    /// <summary>
    /// An entry of the list views of the new-recording pages: its text and image.
    /// </summary>
    internal interface IItem
    {
        Image Image { get; }

        string Text { get; }
    }
}
