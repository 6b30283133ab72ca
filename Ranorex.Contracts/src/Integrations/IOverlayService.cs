/*
 * Looks up an optional icon and an optional navigation link for any object.
 */
using Ranorex.Common.Types;

using System.Drawing;

namespace Ranorex.Contracts.Integrations
{
    internal interface IOverlayService
    {
        Opt<Image> GetIcon(object obj);
        Opt<NavLink> GetNavLink(object obj);
    }
}
