/*
 * Builds a modal confirmation window entirely in code for a FileGraph. An explanation sits at the
 * top, the Upgrade and Cancel buttons at the bottom, and the list of files to upgrade fills the
 * space between. The caller reads DialogResult after the window closes to decide whether to run
 * the upgrade.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Tools.CommonVersionUpgrader
{
    using Button = System.Windows.Controls.Button;
    using ListBox = System.Windows.Controls.ListBox;
    using TextBlock = System.Windows.Controls.TextBlock;
    using Window = System.Windows.Window;
    using Orientation = System.Windows.Controls.Orientation;

    /// <summary>
    /// Asks the user whether the files of a <see cref="FileGraph"/> that need it shall be upgraded.
    /// <see cref="Window.DialogResult"/> is <c>true</c> when the user agrees.
    /// </summary>
    internal sealed class UpgraderConfirmationDialog : Window
    {
        public UpgraderConfirmationDialog(FileGraph info)
        {
            Title = "Upgrade";
            Width = 560;
            Height = 380;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ResizeMode = ResizeMode.CanResizeWithGrip;

            var panel = new DockPanel { Margin = new Thickness(10) };

            var text = new TextBlock
            {
                TextWrapping = TextWrapping.Wrap,
                Margin = new Thickness(0, 0, 0, 8),
                Text = "The following files were created with an older version and have to be upgraded " +
                       "before they can be opened. A backup of all linked files will be created. Do you want to upgrade now?"
            };
            DockPanel.SetDock(text, Dock.Top);
            panel.Children.Add(text);

            var buttons = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0, 8, 0, 0)
            };
            var upgrade = new Button { Content = "Upgrade", IsDefault = true, MinWidth = 80, Margin = new Thickness(0, 0, 8, 0) };
            // Setting DialogResult on a window shown with ShowDialog closes it; Upgrade is also
            // the default button, so Enter triggers it.
            upgrade.Click += (s, e) => DialogResult = true;
            // IsCancel lets this button or the Escape key close the dialog with DialogResult
            // false.
            var cancel = new Button { Content = "Cancel", IsCancel = true, MinWidth = 80 };
            buttons.Children.Add(upgrade);
            buttons.Children.Add(cancel);
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);

            // The paths are copied into a list once, keeping FileGraph's order with linked files
            // before the files that link them. The docked children are added first because the
            // DockPanel gives its last child the remaining space.
            var list = new ListBox { ItemsSource = info.FilesToUpgrade.Select(f => f.Value).ToList() };
            panel.Children.Add(list);

            Content = panel;
        }
    }
}
