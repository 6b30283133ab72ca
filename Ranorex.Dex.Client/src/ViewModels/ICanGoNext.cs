using System;

namespace Ranorex.Dex.Client.ViewModels
{
    /// <summary>
    /// Wizard page that decides when the user may go on; the navigation sets CanGoNextChanged.
    /// </summary>
    public interface ICanGoNext
    {
        bool CanGoNext { get; }

        Action CanGoNextChanged { set; }
    }
}
