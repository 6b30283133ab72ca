/*
 * Defines the first wizard page, which shows a fixed header and an info overlay with the TestRail
 * integration help link, and lets the user move both forward and back.
 */
namespace Ranorex.Integrations.TestRail.Controls.ViewModels
{
    using System;

    using Ranorex.Core.Utils.Help;
    using Ranorex.Integrations.TestRail.Controls.Resources;
    using Ranorex.Integrations.TestRail.Controls.ViewModels.Interface;

    internal class WizardWelcomeViewModel : WizardBaseViewModel, IWelcomPageViewModel
    {
        /// <summary>
        /// Read once for the type from the help keywords and parsed into a Uri in each constructor,
        /// so every instance links to the same address.
        /// </summary>
        private static readonly string userGuideLink = HelpKeywords.TestRailIntegration.AbsoluteUrl;

        public WizardWelcomeViewModel()
        {
            // The overlay has Info severity, an empty title, the welcome text, the help link and
            // the caption of the link button.
            this.OverlayMessageViewModel = new OverlayMessageViewModel(
                Severity.Info,
                string.Empty,
                TestRailWizardResources.Welcome_InfoText,
                new Uri(userGuideLink),
                TestRailWizardResources.WelcomeLinkButtonContent);
        }

        public override string DisplayName
        {
            get { return TestRailWizardResources.Welcome_MainHeader; }
        }

        public override string DisplaySubHeader
        {
            get { return TestRailWizardResources.Welcome_SubHeader; }
        }

        public override WizardStep Step
        {
            get { return WizardStep.Welcome; }
        }

        private OverlayMessageViewModel overlayMessageViewModel;
        public OverlayMessageViewModel OverlayMessageViewModel
        {
            get { return this.overlayMessageViewModel; }
            set { this.SetProperty(ref this.overlayMessageViewModel, value); }
        }

        internal override bool IsMoveNextValid => true;
        internal override bool IsMoveBackValid => true;
    }
}
