using Ranorex.Controls;
using Ranorex.Controls.Services;
using Ranorex.Contracts.Integrations;
using Ranorex.Core;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Libs;
using Ranorex.Libs.LightInject;

namespace Ranorex
{
	/// <summary>
	/// The controls' part of a tool's start: <c>Bootstrapper.SetupCore().SetupControls()</c>.
	/// </summary>
	public static class ControlsBootstrapper
	{
		private static bool controlsSetUp;

		/// <summary>
		/// Registers the controls' theme initializer in the locator, where the theme manager's setup finds it,
		/// and the test-suite icons' resolver over the integrations' overlays.
		/// </summary>
		public static Bootstrapper SetupControls (this Bootstrapper bootstrapper)
		{
			if (!controlsSetUp) {
				controlsSetUp = true;
				Services.Locator.Register<IThemeInitializer, ControlsThemeInit> ();
				IWhitelistingService whitelisting = null;
				Services.Locator.Register<IWhitelistingService> (f => whitelisting ?? (whitelisting = new WhitelistingService (() => Configuration.Current)));
				IAggregateOverlayService overlays = null;
				Services.Locator.Register<IAggregateOverlayService> (f => overlays ?? (overlays = new AggregateOverlayService (f.GetAllInstances<IOverlayService> ())));
				Services.Locator.Register<IResourceResolver, ResourceResolver> (new PerContainerLifetime ());
			}
			return bootstrapper;
		}
	}
}
