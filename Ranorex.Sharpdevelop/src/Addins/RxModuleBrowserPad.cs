/*
 * A workbench pad whose control is one RxModuleBrowser created together with the pad. The pad
 * returns that same instance on every read and disposes it when the pad is disposed.
 */
using System.ComponentModel.Design;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using Ranorex.Sharpdevelop;

namespace Ranorex.Addins
{
    /// <summary>
    /// Pad that displays a module browser
    /// </summary>
    internal class RxModuleBrowserPad : RxPadContent
    {
        public RxModuleBrowserPad()
        {
        }

        readonly RxModuleBrowser ctl = new RxModuleBrowser();
        public override object Control
        {
            get { return ctl; }
        }

        public override void Dispose()
        {
            ctl.Dispose();
        }
    }
}
