/*
 * Holds one notification's header, text, popup text, creation date, token id and callback, all set
 * once by the constructor. SupportsPopup is true when the notification has popup text.
 * SupportsList is true only when it has both a header and text.
 */
using System;

namespace Ranorex.Contracts.Core.NotificationService
{
    public class Notification
    {
        public string Header { get; }
        public string Text { get; }
        public string Popup { get; }
        public DateTimeOffset CreationDate { get; }
        public Guid TokenId { get; }

        internal bool SupportsPopup => !string.IsNullOrWhiteSpace(this.Popup);
        internal bool SupportsList => !string.IsNullOrWhiteSpace(this.Header) && !string.IsNullOrWhiteSpace(this.Text);
        internal Action UserCallback { get; }

        /// <summary>
        /// Leaves every property at its default, so both Supports flags are false.
        /// </summary>
        public Notification()
        {
        }

        public Notification(string header, string text, string popup, DateTimeOffset creationDate, Guid tokenId, Action userCallback)
        {
            Header = header;
            Text = text;
            Popup = popup;
            CreationDate = creationDate;
            TokenId = tokenId;
            UserCallback = userCallback;
        }

        public override string ToString()
        {
            return $"{CreationDate}: {Header} - {Text}";
        }
    }
}
