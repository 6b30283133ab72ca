/*
 * Builds the sign-in and sign-out entries of integration menus for two servers. One server URL
 * comes from a stored IDE property, the other from stored JiraSettings. Both builders hand the URL
 * to LogInOutHelper, which looks for a stored credential targeted at that URL. If one exists, the
 * menu shows a sign-out item labelled with the user name plus an automatic-sync toggle; otherwise
 * it shows a sign-in item. Without a URL, a disabled sign-in placeholder is shown instead. The
 * sync toggle keeps its on/off state in the menu item's Tag and shows it as an icon, not a check
 * mark.
 */
using System;
using System.Collections;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

using Drawing = System.Drawing;

using Ranorex.Common.CredentialManagement;
using Ranorex.Contracts.Integrations;
using Ranorex.Contracts.Integrations.Jira;
using Ranorex.Integrations.Jira.Settings;
using Ranorex.Libs;
using Ranorex.Libs.LightInject;

using ICSharpCode.Core;
using ICSharpCode.Core.Presentation;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;

namespace Ranorex.Addins.Integrations
{
    using MenuItem = System.Windows.Controls.MenuItem;

    /// <summary>
    /// Menu builder whose URL is the testRailUrlKey property. Sign-in goes through the IIntegration
    /// service.
    /// </summary>
    public class LogInOutBuilder : IMenuItemBuilder
    {
        /// <summary>
        /// Property key holding the server URL. It is read both when building the menu and again
        /// when signing out.
        /// </summary>
        private const string testRailUrlKey = "TestRailUrlHistory";

        public ICollection BuildItems(Codon codon, object owner)
        {
            // A missing property gives the null default, which selects the disabled placeholder.
            var url = ICSharpCode.Core.PropertyService.Get<Uri>(testRailUrlKey, null);
            if (url == null)
            {
                return new[] { LogInOutHelper.GetDefaultMenuItem() };
            }

            return LogInOutHelper.GetMenuItemForCredentialsUri(url, HandleSignIn, HandleSignOut);
        }

        private void HandleSignIn(object sender, RoutedEventArgs e)
        {
            var integration = Services.Locator.GetInstance(typeof(IIntegration)) as IIntegration;
            // If no IIntegration is registered, the click does nothing.
            integration?.Authenticate(WorkbenchSingleton.MainWindow);
        }

        private void HandleSignOut(object sender, RoutedEventArgs e)
        {
            // Read again at click time rather than captured when the menu was built, so the
            // current stored URL is the one signed out.
            var url = ICSharpCode.Core.PropertyService.Get<Uri>(testRailUrlKey, null);
            if (url == null)
            {
                throw new InvalidOperationException("Failed to get latest url from PropertyService");
            }

            var removeCredentialsQuestion = StringParser.Parse("${res:Ranorex.Workbench.MainMenu.Tools.TestRailIntegrationMenu.RemoveCredentialsQuestion}");
            // The resource text is a format string. RemoveCredentials fills {0} with the user name
            // and {1} with the URL before asking.
            LogInOutHelper.RemoveCredentials(url, removeCredentialsQuestion);
        }
    }

    /// <summary>
    /// Same menu, with the server URL taken from the stored JiraSettingsDto. Sign-in and sign-out
    /// go through IJiraCommand, and afterwards its settings file is reloaded if it is open in the
    /// editor.
    /// </summary>
    public class JiraLogInOutBuilder : IMenuItemBuilder
    {
        public ICollection BuildItems(Codon codon, object owner)
        {
            if (TryGetJiraUrl(out var jiraUri))
            {
                return LogInOutHelper.GetMenuItemForCredentialsUri(jiraUri, HandleSignIn, HandleSignOut);
            }

            return new[] { LogInOutHelper.GetDefaultMenuItem() };
        }

        /// <summary>
        /// Returns false both when nothing is stored and when loading or conversion throws. In the
        /// throwing case the exception is also shown to the user, and menu building falls back to
        /// the placeholder.
        /// </summary>
        private bool TryGetJiraUrl(out Uri jiraUri)
        {
            try
            {
                var dto = Services.Locator.GetInstance<IDataStore<JiraSettingsDto>>().Load();
                if (dto == null)
                {
                    jiraUri = null;
                    return false;
                }

                var jiraSettings = JiraSettings.FromDto(dto);
                jiraUri = jiraSettings.ServerUrl;

                return true;
            }
            catch (Exception ex)
            {
                MessageService.ShowException(ex);
                jiraUri = null;
                return false;
            }
        }

        private void HandleSignIn(object sender, RoutedEventArgs e)
        {
            var command = Services.Locator.GetInstance(typeof(IJiraCommand)) as IJiraCommand;
            if (command != null)
            {
                // The main window is passed as owner of the login view. Only after this call
                // returns is the settings file checked.
                command.StartLogInView(WorkbenchSingleton.MainWindow);
                //Update the file with the new configuration
                if (FileService.IsOpened(command.GetStoreFilePath().ToString()))
                {
                    // Firing a file-replaced notice and then reopening makes an editor already
                    // showing the settings file pick up the new configuration.
                    FileService.FireFileReplaced(command.GetStoreFilePath().ToString(), false);
                    FileService.OpenFile(command.GetStoreFilePath().Value, true);
                }
            }
        }

        private void HandleSignOut(object sender, RoutedEventArgs e)
        {
            try
            {
                // This exception is caught below and shown as a message instead of leaving the
                // click handler.
                if (!TryGetJiraUrl(out var url))
                {
                    throw new InvalidOperationException("Unable to sign out, the Jira URL is missing.");
                }

                var removeCredentialsQuestion = StringParser.Parse("${res:Ranorex.Workbench.MainMenu.Tools.JiraIntegrationMenu.RemoveCredentialsQuestion}");
                LogInOutHelper.RemoveCredentials(url, removeCredentialsQuestion);
                // Resolved only after the credential step, so a missing command skips the reload
                // but not the sign-out.
                var command = Services.Locator.GetInstance(typeof(IJiraCommand)) as IJiraCommand;
                //Update the file with the new configuration
                if (command != null && FileService.IsOpened(command.GetStoreFilePath().ToString()))
                {
                    FileService.FireFileReplaced(command.GetStoreFilePath().ToString(), false);
                    FileService.OpenFile(command.GetStoreFilePath().Value, true);
                }
            }
            catch (Exception ex)
            {
                MessageService.ShowException(ex);
            }
        }
    }

    /// <summary>
    /// Shared menu-item factory and credential handling for both builders. Every label comes from
    /// resource strings through StringParser.
    /// </summary>
    internal static class LogInOutHelper
    {
        /// <summary>
        /// Frees the GDI bitmap handle that Bitmap.GetHbitmap allocates in ToBitmapSource.
        /// </summary>
        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Disabled and given no click handler, so it only tells the user that sign-in is not
        /// available yet.
        /// </summary>
        public static MenuItem GetDefaultMenuItem()
        {
            var signInMenuItem = new MenuItem();
            signInMenuItem.Header = StringParser.Parse("${res:Ranorex.Workbench.MainMenu.Tools.IntegrationMenu.SignIn}");
            signInMenuItem.IsEnabled = false;

            return signInMenuItem;
        }

        public static MenuItem GetSignInMenuItem(RoutedEventHandler signInFunc)
        {
            var menuItem = new MenuItem();
            menuItem.Header = StringParser.Parse("${res:Ranorex.Workbench.MainMenu.Tools.IntegrationMenu.SignIn}");
            menuItem.Click += signInFunc;
            return menuItem;
        }

        public static MenuItem GetSignOutMenuItem(RoutedEventHandler signOutFunc, string user)
        {
            var menuItem = new MenuItem();
            // The caller passes the user suffix already formatted, either " (name)" or empty.
            menuItem.Header = StringParser.Parse("${res:Ranorex.Workbench.MainMenu.Tools.IntegrationMenu.SignOut}") + user;
            menuItem.Click += signOutFunc;
            return menuItem;
            
        }

        /// <summary>
        /// IsCheckable stays false so WPF never toggles or draws a check mark itself. The state is
        /// read into Tag first, and only then is the icon drawn.
        /// </summary>
        public static MenuItem GetAutomaticSyncMenuItem()
        {
            var menuItem = new MenuItem();
            menuItem.Header = StringParser.Parse("${res:Ranorex.Workbench.MainMenu.Tools.IntegrationMenu.AutomaticSync}");
            menuItem.IsCheckable = false;
            menuItem.IsChecked = false;
            InitializeAutomaticSyncState(menuItem);
            UpdateAutomaticSyncIcon(menuItem);
            menuItem.Click += OnAutomaticSyncClick;
            return menuItem;
        }

        public static ICollection GetMenuItemForCredentialsUri(Uri uri, RoutedEventHandler signInFunc, RoutedEventHandler signOutFunc)
        {
            // The credential is disposed when the method returns; only its user name is carried
            // into the menu.
            using (var credential = new Credential())
            {
                credential.Target = uri.ToString();
                if (credential.Exists())
                {
                    credential.Load();
                       // An empty user name yields an empty suffix rather than " ()".
                       var username = !string.IsNullOrEmpty(credential.Username)
                       ? " (" + credential.Username + ")"
                       : string.Empty;

                    return new MenuItem[]
                    {
                        GetSignOutMenuItem(signOutFunc, username),
                        GetAutomaticSyncMenuItem()
                    };
                }
                else
                {
                    return new MenuItem[]
                    {
                        GetSignInMenuItem(signInFunc)
                    };
                }
            }
        }

        /// <summary>
        /// Loads the stored credential to show its user name, then asks. It deletes only on a yes
        /// answer; a no leaves the credential untouched and shows nothing more.
        /// </summary>
        public static void RemoveCredentials(Uri url, string removeCredentialsQuestion)
        {
            using (var credential = new Credential())
            {
                credential.Target = url.ToString();
                credential.Load();

                var signOutCaption = StringParser.Parse("${res:Ranorex.Workbench.MainMenu.Tools.IntegrationMenu.RemoveCredentialsHeader}");
                var credentialDeletedMessage = StringParser.Parse("${res:Ranorex.Workbench.MainMenu.Tools.IntegrationMenu.CredentialsDeletedConfirmationMessage}");
                if (MessageService.AskQuestion(string.Format(removeCredentialsQuestion, credential.Username, url), signOutCaption))
                {
                    credential.Delete();
                    MessageService.ShowMessage(credentialDeletedMessage);
                }
            }

        }

        /// <summary>
        /// An icon appears only when the item is enabled and Tag holds true. Any other Tag,
        /// including null, counts as off.
        /// </summary>
        private static void UpdateAutomaticSyncIcon(MenuItem menuItem)
        {
            var isEnabled = menuItem.IsEnabled;
            var isChecked = menuItem.Tag is bool checkedState && checkedState;

            if (isEnabled && isChecked)
            {
                // A missing bitmap leaves the item without an icon instead of failing.
                var bitmapSource = ToBitmapSource(IconService.GetBitmap("Menu_TestrailAutoSync16"));
                menuItem.Icon = bitmapSource == null
                    ? null
                    : new Image { Source = bitmapSource, Width = 16, Height = 16 };
            }
            else
            {
                menuItem.Icon = null;
            }
        }

        /// <summary>
        /// Three paths end in the same disabled, off state: no integration service, a throwing
        /// GetAutomaticSyncEnabled, or any other exception.
        /// </summary>
        private static void InitializeAutomaticSyncState(MenuItem menuItem)
        {
            try
            {
                var integration = TryGetIntegrationService();
                if (integration == null)
                {
                    DisableMenuItem(menuItem);
                    menuItem.Tag = false;
                    UpdateAutomaticSyncIcon(menuItem);
                    return;
                }

                try
                {
                    var enabled = integration.GetAutomaticSyncEnabled();

                    // IsChecked stays false even when sync is on, because the icon alone shows the
                    // state.
                    menuItem.IsEnabled = true;
                    menuItem.IsChecked = false;
                    menuItem.Tag = enabled;
                    UpdateAutomaticSyncIcon(menuItem);
                }
                catch
                {
                    DisableMenuItem(menuItem);
                    menuItem.Tag = false;
                    UpdateAutomaticSyncIcon(menuItem);
                }
            }
            catch (Exception)
            {
                DisableMenuItem(menuItem);
                menuItem.Tag = false;
                UpdateAutomaticSyncIcon(menuItem);
            }
        }

        private static void OnAutomaticSyncClick(object sender, RoutedEventArgs e)
        {
            // Ignores clicks from anything but an enabled MenuItem.
            if (sender is not MenuItem menuItem || !menuItem.IsEnabled)
            {
                return;
            }

            try
            {
                var integration = TryGetIntegrationService();
                if (integration == null)
                {
                    return;
                }

                // Flips the stored state, so Tag true becomes false. The new value is saved first,
                // and Tag and icon change only if saving did not throw.
                var currentlyEnabled = menuItem.Tag is bool isChecked && isChecked;
                var newValue = !currentlyEnabled;

                integration.SetAutomaticSyncEnabled(newValue);
                menuItem.Tag = newValue;
                menuItem.IsChecked = false;
                UpdateAutomaticSyncIcon(menuItem);
            }
            catch (Exception ex)
            {
                // On failure, Tag and icon keep the old state, and the exception message is
                // appended to the resource text.
                MessageService.ShowError(
                    StringParser.Parse("${res:Ranorex.Workbench.MainMenu.Tools.IntegrationMenu.FailedToSaveAutomaticSyncSetting}") + ex.Message,
                    string.Empty);
            }
        }

        private static IIntegration TryGetIntegrationService()
        {
            // The as cast gives null when the located object is not an IIntegration.
            return Services.Locator.GetInstance(typeof(IIntegration)) as IIntegration;
        }

        private static void DisableMenuItem(MenuItem menuItem)
        {
            menuItem.IsChecked = false;
            menuItem.Icon = null;
            menuItem.IsEnabled = false;
        }

        /// <summary>
        /// Converts a GDI+ bitmap to a WPF image. The BitmapSource holds its own copy of the
        /// pixels, so the HBITMAP is deleted in finally, even if conversion throws.
        /// </summary>
        private static BitmapSource ToBitmapSource(Drawing.Bitmap bmp)
        {
            if (bmp == null)
            {
                return null;
            }

            var handle = bmp.GetHbitmap();
            try
            {
                return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(handle, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(handle);
            }
        }
    }
}
