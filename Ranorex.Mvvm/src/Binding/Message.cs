/*
 * Describes a message box as a bindable view model: the Error, Info and Warn factories fill in
 * text, caption, icon and buttons, and four commands stand for the dialog buttons. Each command is
 * enabled only for the button layouts that include it. Its enabled state is re-queried whenever
 * this message reports a change of Buttons. Running any of them passes the matching
 * MessageBoxResult to OnDismissed, which first tells the Owner host and then raises Dismissed.
 * Owner must therefore be set before a button command runs.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Ranorex.Common.Validation;
using Ranorex.Mvvm.Commands;

namespace Ranorex.Mvvm.Binding
{
    /// <summary>
    /// Carries the button result a message was closed with to Dismissed subscribers.
    /// </summary>
    public class MessageEventArgs : EventArgs
    {
        public MessageBoxResult Result { get; }

        public MessageEventArgs(MessageBoxResult result)
        {
            this.Result = result;
        }
    }

    public class Message : Bindable
    {
        public event EventHandler<MessageEventArgs> Dismissed;

        /// <summary>
        /// Defaults are used only when a factory or setter does not replace them; each factory
        /// shown sets caption, text, icon and buttons itself.
        /// </summary>
        private String text = "<MessageText>";
        private String details;
        private String caption;
        private MessageBoxImage icon = MessageBoxImage.Hand;
        private MessageBoxButton buttons = MessageBoxButton.OK;

        /// <summary>
        /// base constructor only to be called by factory methods.
        /// </summary>
        protected Message(MessageTypes messageType)
        {
            // Ok is enabled for OK and OKCancel, Cancel for OKCancel and YesNoCancel, and Yes and
            // No for YesNo and YesNoCancel. For example, with YesNoCancel the Cancel, Yes and No
            // commands are enabled and Ok is disabled. The builder filter limits re-querying to
            // Buttons changes.
            CommandOk = new DelegateCommand(Ok,  () => this.Buttons == MessageBoxButton.OK || this.buttons == MessageBoxButton.OKCancel )
                                            .InvalidateWhen(this)
                                            .Changes(nameof(Buttons));

            CommandCancel = new DelegateCommand(Cancel, () => this.Buttons == MessageBoxButton.OKCancel || this.Buttons == MessageBoxButton.YesNoCancel)
                                                .InvalidateWhen(this)
                                                .Changes(nameof(Buttons));

            CommandYes = new DelegateCommand(Yes, () => this.Buttons == MessageBoxButton.YesNo || this.Buttons == MessageBoxButton.YesNoCancel)
                                              .InvalidateWhen(this)
                                              .Changes(nameof(Buttons));
            
            CommandNo = new DelegateCommand(No, () => this.Buttons == MessageBoxButton.YesNo || this.Buttons == MessageBoxButton.YesNoCancel)
                                              .InvalidateWhen(this)
                                              .Changes(nameof(Buttons));

            this.MessageType = messageType;

        }

        /// <summary>
        /// Show error message for type <see cref="System.Exception"/>.
        /// </summary>
        public static Message Error(Exception exc)
        {
            // The exception's message becomes the text and its ToString output, which holds the
            // type, message and stack trace, becomes the details.
            return Message.Error(exc.Message, exc.ToString());
        }

        /// <summary>
        /// Show error message
        /// </summary>
        public static Message Error(String message)
        {
            // Rejects a null message up front; details stay null.
            return Message.Error(message.CheckNotNull(nameof(message)), null);
        }

        /// <summary>
        /// Show error message with detail button.
        /// </summary>
        public static Message Error(String message, String details)
        {
            // The object initializer writes the backing fields directly, so no property change
            // notifications are raised while the message is built. The commands read Buttons only
            // when they are queried, so this does not affect them.
            return new Message(MessageTypes.Error)
            {
                caption = Localization.DefaultErrorOverlayCaption,
                text = message,
                details = details,
                icon = MessageBoxImage.Hand,
                buttons = MessageBoxButton.OK,
            };
        }

        /// <summary>
        /// Shor Info message.
        /// </summary>
        /// <param name="message">Message to show</param>
        public static Message Info(String message)
        {
            return new Message(MessageTypes.Info)
            {
                caption = Localization.DefaultInfoCaption, 
                text = message,
                icon = MessageBoxImage.Asterisk,
                buttons = MessageBoxButton.OK,
            };
        }

        /// <summary>
        /// Show warning message.
        /// </summary>
        /// <param name="message">Message to show</param>
        public static Message Warn(String message)
        {
            return new Message(MessageTypes.Warning)
            {
                caption = Localization.DefualtWarningCaption,
                text = message,
                icon = MessageBoxImage.Exclamation,
                buttons = MessageBoxButton.OK,
            };
        }

        /// <summary>
        /// Represents current buttons layout.
        /// </summary>
        public MessageBoxButton Buttons
        {
            get { return this.buttons; }
            set
            {
                // Going through SetProperty with the name Buttons is what makes the four commands
                // re-query their enabled state.
                base.SetProperty(ref buttons, value, nameof(Buttons));
            }
        }

        /// <summary>
        /// Represents current icon;
        /// </summary>
        public MessageBoxImage Icon
        {
            get { return this.icon; }
            set
            {
                base.SetProperty(ref icon, value, nameof(Icon));
            }
        }

        /// <summary>
        /// Message caption.
        /// </summary>
        public String Caption
        {
            get { return this.caption; }
            set
            {
                base.SetProperty(ref caption, value, nameof(Caption));
            }
        }

        /// <summary>
        /// Message text.
        /// </summary>
        public String Text
        {
            get { return this.text; }
            set
            {
                base.SetProperty(ref text, value, nameof(Text));
            }
        }

        /// <summary>
        /// Additional details.
        /// </summary>
        public String Details
        {
            get { return this.details; }
            set
            {
                base.SetProperty(ref details, value, nameof(Details));
            }
        }

        /// <summary>
        /// Determines default caption and icon to use.
        /// </summary>
        public MessageTypes MessageType { get; }

        public ICommand CommandOk { get; }

        public ICommand CommandCancel { get; }

        public ICommand CommandYes { get; }

        public ICommand CommandNo { get; }

        public ICommand CommandUser { get; }

        /// <summary>
        /// Reference to parent window if any.
        /// </summary>
        internal IMessageHost Owner
        {
            // The setter is internal, but the getter is private, so only this class reads the
            // host.
            private get; set;
        }

        protected virtual void OnDismissed(MessageBoxResult result)
        {
            // The host is told before subscribers, so Dismissed handlers run after Dismiss has
            // been called on the owner.
            Owner.Dismiss();
            Dismissed?.Invoke(this, new MessageEventArgs(result));
        }

        private void Ok()
        {
            this.OnDismissed(MessageBoxResult.OK);
        }

        private void Cancel()
        {
            this.OnDismissed(MessageBoxResult.Cancel);
        }

        private void Yes()
        {
            this.OnDismissed(MessageBoxResult.Yes);
        }

        private void No()
        {
            this.OnDismissed(MessageBoxResult.No);
        }
    }
}
