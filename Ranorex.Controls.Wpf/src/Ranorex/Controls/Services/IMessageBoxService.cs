/*
 * Describes message-box display as six Show overloads, each adding one more System.Windows
 * argument to the previous one and returning a MessageBoxResult.
 */
using System.Windows;

namespace Ranorex.Controls.Services
{
	public interface IMessageBoxService
	{
        System.Windows.MessageBoxResult Show(string message);

        System.Windows.MessageBoxResult Show(string message, string caption);

        System.Windows.MessageBoxResult Show(string message, string caption, MessageBoxButton button);

        System.Windows.MessageBoxResult Show(string message, string caption, MessageBoxButton button, MessageBoxImage icon);

        /// <summary>
        /// defaultResult has the same MessageBoxResult type that every overload returns.
        /// </summary>
        System.Windows.MessageBoxResult Show(string message, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult);

        System.Windows.MessageBoxResult Show(string message, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, MessageBoxOptions options);
    }

}
