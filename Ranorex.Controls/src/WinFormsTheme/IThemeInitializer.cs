namespace Ranorex.Controls.WinFormsTheme
{
	/// <summary>
	/// Installs an assembly's themed resources; found in the service locator when the theme is set up.
	/// </summary>
	public interface IThemeInitializer
	{
		void Init ();
	}
}
