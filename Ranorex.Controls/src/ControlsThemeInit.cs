using Ranorex.Controls.WinFormsTheme;

namespace Ranorex.Controls
{
	/// <summary>
	/// WARNING: The initializer must not be accessed before the WinFormsThemeManager loads all assemblies!
	/// </summary>
	internal sealed class ControlsThemeInit : IThemeInitializer
	{
		/// <summary>
		/// Registers both resource classes with the theme manager; per the class warning, run only
		/// after the manager has loaded all assemblies.
		/// </summary>
		public void Init()
		{
			WinFormsThemeManager.InstallResManager<Properties.Resources>();
			WinFormsThemeManager.InstallResManager<Images>();
		}
	}
}
