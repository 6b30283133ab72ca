/*
 * Declares the delegate signature for handling ImeEventArgs events, taking a sender and the event
 * arguments.
 */
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Collections.Concurrent;
using static Ranorex.Core.WinApi.Hooks;

namespace Ranorex
{
    internal delegate void ImeEventHandler(object sender, ImeEventArgs e);
}
