using System.Drawing;
using Ranorex.Common.Types;
using Ranorex.Contracts.Integrations;

namespace Ranorex.Controls.Services
{
    /// <summary>
    /// The icon and link that the first integration knowing a test-suite entry gives it.
    /// </summary>
    internal interface IAggregateOverlayService
    {
        Opt<Image> GetIcon(object obj);

        Opt<NavLink> GetNavLink(object obj);
    }
}
