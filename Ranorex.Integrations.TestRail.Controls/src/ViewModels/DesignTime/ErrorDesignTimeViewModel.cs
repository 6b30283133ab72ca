/*
 * Design-time error overlay. ErrorDesignTimeViewModel passes false to its base constructor and
 * hands an OverlayMessageViewModelDesignTime to SetError. The constructor of that message fills
 * the caption, the message text, Info severity and a user-guide link with sample values, so the
 * overlay has content to render.
 */
namespace Ranorex.Integrations.TestRail.Controls.ViewModels.DesignTime
{
    using System;

    internal sealed class ErrorDesignTimeViewModel : ErrorViewModel
    {
        public ErrorDesignTimeViewModel() : base(false)
        {
            this.SetError(false, new OverlayMessageViewModelDesignTime());
        }
    }

    internal sealed class OverlayMessageViewModelDesignTime : OverlayMessageViewModel
    {
        public OverlayMessageViewModelDesignTime()
        {
            this.Caption = "I am some Error Handler Text, blablabla";
            this.Message =
                    "To continue, please make sure that following requirements on TestRail are met:" +
                    "• Activate Enable API and Enable session authentication for API." +
                    "• Required user permissions set on Add/Edit Cases & Sections and Runs & Plans." +
                    "• Set test case attribute Automation type to Ranorex.";
            this.Severity = Severity.Info;

            this.UserGuideLink        = new Uri("https://www.youtube.com/");
            this.UserGuideLinkContent = "youtube";
        }
    }
}
