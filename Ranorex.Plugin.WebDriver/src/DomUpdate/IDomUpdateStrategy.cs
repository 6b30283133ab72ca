using System;
using System.Drawing;
using Ranorex.Plugin.Driver;

namespace Ranorex.Plugin.DomUpdate
{
    /// <summary>
    /// Fetches the dom and the screenshot of a document when they are requested or due.
    /// </summary>
    internal interface IDomUpdateStrategy
    {
        void StopRegisteredUpdater();
        void RegisterOnNewDom(Action<UpdateResult> onNewDom);
        void RegisterOnNewScreenshot(Action<Bitmap> onNewScreenshot);
        void UpdateDomNow();
        void UpdateScreenshotNow();
        void RequestDomUpdate();
        void RequestScreenshotUpdate();
        void WaitForPendingDomUpdate();
    }
}
