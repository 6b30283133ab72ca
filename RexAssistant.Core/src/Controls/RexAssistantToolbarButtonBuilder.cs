using System.Windows;
using System.Windows.Controls;
using ICSharpCode.Core;
using ICSharpCode.Core.Presentation;
using NLog;

namespace RexAssistant.Core.Controls
{
    /// <summary>
    /// <see cref="IToolBarItemBuilder"/> instantiated by the toolbar for the assistant codons.
    /// The builder itself is invisible; its only job is to locate the host
    /// <see cref="ContentControl"/> named <c>rexAssistantHost</c> and populate it with a fresh
    /// <see cref="RexAssistantToolbarButton"/>.
    /// </summary>
    public class RexAssistantToolbarButtonBuilder : FrameworkElement, IToolBarItemBuilder
    {
        private static readonly NLog.ILogger _logger = LogManager.GetCurrentClassLogger();
        private const string HostName = "rexAssistantHost";

        public RexAssistantToolbarButtonBuilder()
        {
            // Invisible: the real button lives inside the host ContentControl.
            Visibility = Visibility.Collapsed;
            // Collapsed and zero-sized so the builder takes no toolbar space beside the real
            // button.
            Width = 0;
            Height = 0;
        }

        public void Initialize(UIElement inputBindingOwner, Codon codon, object owner)
        {
            // Locate the host ContentControl by x:Name under inputBindingOwner.
            var window = inputBindingOwner as FrameworkElement;
            // Resolved in the namescope of inputBindingOwner. An owner that is not a
            // FrameworkElement leaves host null.
            var host = window?.FindName(HostName) as ContentControl;

            if (host == null)
            {
                _logger.Warn(
                    "RexAssistantToolbarButtonBuilder: host '{0}' not found on {1}; button not shown.",
                    HostName,
                    window?.GetType().Name ?? "null");
                // Only a warning: a missing host leaves the toolbar without the button but does
                // not fail.
                return;
            }

            // Repeated Initialize calls keep the existing button instead of creating another one.
            if (host.Content == null)
            {
                host.Content = new RexAssistantToolbarButton();
            }
        }
    }
}
