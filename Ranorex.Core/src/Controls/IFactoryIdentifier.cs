/*
 * Defines a single-method contract for objects that report a factory identifier string.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Security.Permissions;
using Ranorex;
using Ranorex.Core.Touch;

namespace Ranorex.Controls
{
    internal interface IFactoryIdentifier
    {
        string GetFactoryIdentifier();
    }
}
