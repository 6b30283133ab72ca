/*
 * Carries the content of an overlay message: severity, caption and text, and optionally a link to
 * a user guide that a command opens. Only the five-argument constructor creates
 * OpenUserGuideCommand. With the three-argument or protected constructor, it stays null unless it
 * is set later.
 */
namespace Ranorex.Integrations.TestRail.Controls.ViewModels
{
    using Ranorex.Mvvm;
    using Ranorex.Mvvm.Commands;
    using System;
    using System.Diagnostics;

    internal class OverlayMessageViewModel : ViewModel
    {
        public OverlayMessageViewModel(Severity severity, string caption, string message)
        {
            Severity = severity;
            Caption = caption;
            Message = message;
        }

        public OverlayMessageViewModel(Severity severity, string caption, string message, Uri userGuideLink, string userGuideLinkContent)
        {
            Severity = severity;
            UserGuideLink = userGuideLink;
            UserGuideLinkContent = userGuideLinkContent;
            Caption = caption;
            Message = message;
            OpenUserGuideCommand = new DelegateCommand(ExecuteOpenUserGuideCommand);
        }

        protected OverlayMessageViewModel() { }

        public string Message { get; set; }

        public string Caption { get; set; }

        public Severity Severity { get; set; }
        
        public Uri UserGuideLink { get; set; }
        
        public string UserGuideLinkContent { get; set; }

        public DelegateCommand OpenUserGuideCommand { get; set; }

        /// <summary>
        /// Starts the link's absolute URI through the shell rather than as an executable, so the
        /// system's default handler for the address opens it.
        /// </summary>
        private void ExecuteOpenUserGuideCommand()
        {
            var sInfo = new ProcessStartInfo(UserGuideLink.AbsoluteUri) { UseShellExecute = true };
            Process.Start(sInfo);
        }
    }
}
