using System.Drawing;

namespace Ranorex.Controls.Services
{
    /// <summary>
    /// The icon a test-suite entry is shown with.
    /// </summary>
    internal interface IResourceResolver
    {
        Image GetIcon(object obj);
    }
}
