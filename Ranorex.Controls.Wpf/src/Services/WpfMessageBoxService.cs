/*
 * Implements IMessageBoxService by passing each Show overload's arguments unchanged to the
 * System.Windows.MessageBox.Show overload with the same parameter list and returning the
 * MessageBoxResult it reports. The class holds no state, so the shared Instance behaves the same
 * as any other instance. Each call blocks the calling thread until the user closes the dialog.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Ranorex.Controls.Services;

namespace Ranorex.Controls.Wpf.Services
{
    /// <summary>
    /// See <see cref="IMessageBoxService"/> for a more detailed documenation
    /// </summary>
    [ExcludeFromCodeCoverage]
    public sealed class WpfMessageBoxService : IMessageBoxService
    {
        #region Singleton
        /// <summary>
        ///     Singleton instance.
        /// </summary>
        public static WpfMessageBoxService Instance { get; } = new();
        #endregion Singleton

        #region Public Methods
        /// <inheritdoc cref="IMessageBoxService.Show(string)"/>
        public MessageBoxResult Show(string message)
        {
            // With only a message, WPF shows an OK button and an empty caption.
            return MessageBox.Show(message);
        }

        /// <inheritdoc cref="IMessageBoxService.Show(string,string)"/>
        public MessageBoxResult Show(string message, string caption)
        {
            return MessageBox.Show(message, caption);
        }

        /// <inheritdoc cref="IMessageBoxService.Show(string,string,MessageBoxButton)"/>
        public MessageBoxResult Show(string message, string caption, MessageBoxButton button)
        {
            return MessageBox.Show(message, caption, button);
        }

        /// <inheritdoc cref="IMessageBoxService.Show(string,string,MessageBoxButton,MessageBoxImage)"/>
        public MessageBoxResult Show(string message, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            // The icon selects the system image and sound shown with the message.
            return MessageBox.Show(message, caption, button, icon);
        }

        /// <inheritdoc cref="IMessageBoxService.Show(string,string,MessageBoxButton,MessageBoxImage,MessageBoxResult)"/>
        public MessageBoxResult Show(string         message,
                              string         caption,
                              MessageBoxButton button,
                              MessageBoxImage  icon,
                              MessageBoxResult defaultResult)
        {
            return MessageBox.Show(message, caption, button, icon, defaultResult);
        }

        /// <inheritdoc cref="IMessageBoxService.Show(string,string,MessageBoxButton,MessageBoxImage,MessageBoxResult,MessageBoxOptions)"/>
        public MessageBoxResult Show(string            message,
                              string            caption,
                              MessageBoxButton  button,
                              MessageBoxImage   icon,
                              MessageBoxResult  defaultResult,
                              MessageBoxOptions options)
        {
            // Options are MessageBoxOptions flags such as RightAlign or RtlReading and are handed
            // to the native message box as given.
            return MessageBox.Show(message, caption, button, icon, defaultResult, options);
        }
        #endregion Public Methods
    }
}
