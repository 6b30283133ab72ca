using System.Windows;
using Ranorex.Common.Types;
using Ranorex.Controls.Whitelisting.Views;

namespace Ranorex.Controls.Services
{
    /// <summary>
    /// The process whitelist of the Win32 plug-in and its pad.
    /// </summary>
    internal interface IWhitelistingService
    {
        void ActivateWhitelist(params CIName[] processNames);

        void AddSingleProcessToWhitelist(CIName processName);

        WhitelistingPadView CreateWhitelistingPadControl(Window mainWindow);

        bool IsProcessOnWhitelist(CIName processName);

        void UpdateWhitelistingPadControl();
    }
}
