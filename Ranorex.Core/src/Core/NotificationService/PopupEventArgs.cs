/*
 * Carries the notification that NotificationService passes to PopupActivated when a sent
 * notification supports popups.
 */
using System;
using Ranorex.Contracts.Core.NotificationService;

namespace Ranorex.Core.NotificationService
{
    internal class PopupEventArgs : EventArgs
    {
        public Notification Notification { get; }

        public PopupEventArgs(Notification noti)
        {
            Notification = noti;
        }
    }
}
