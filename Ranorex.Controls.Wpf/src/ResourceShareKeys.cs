namespace Ranorex.Controls.Wpf
{
	internal static class Constants
	{
		public const string XamlNamespace = "http://ranorex.com/xaml";

		/// <summary>
		/// Delay in milliseconds before typed input is passed on to the binding source.
		/// </summary>
		public const int InputInterval = 300;
	}

	/// <summary>
	/// Both themes use one pattern: the theme name, then that name plus _Brushes, _Colors or
	/// _Icons.
	/// </summary>
	internal static class ResourceShareKeys
	{
		public const string LightTheme = "LightTheme";
		public const string LightBrushes = "LightTheme_Brushes";
		public const string LightColors = "LightTheme_Colors";
		public const string LightIcons = "LightTheme_Icons";

		public const string DarkTheme = "DarkTheme";
		public const string DarkBrushes = "DarkTheme_Brushes";
		public const string DarkColors = "DarkTheme_Colors";
		public const string DarkIcons = "DarkTheme_Icons";
	}
}
