namespace Ranorex.Controls.Wpf
{

	/// <summary>
	/// These strings are x:Key names looked up in the theme resource dictionaries, and each must
	/// match an entry in every theme. XAML writes the keys literally, e.g. MessageBoxDialog uses
	/// BrushPanelBackground, BrushForeground, BrushChromeBackground and BrushHyperlinkForeground,
	/// so changing a value here does not update those usages. The fields are static readonly rather
	/// than const, so compiled callers read the value at run time, but the fields cannot appear in
	/// attribute arguments or switch labels.
	/// </summary>
	public static class ResourceKeys
	{
		/// <summary>
		/// Every value is "Color" followed by the field name. Panel, Control, Chrome and Chrome2
		/// each have Foreground, Border and Background in five states: base, Pressed, Disabled,
		/// Highlight and Hover. That makes 15 keys per group, 60 in all. AccentA and AccentB have
		/// four states each and no Highlight.
		/// </summary>
		public static class Color
		{

			#region Theme Brushes
			/// <summary>
			///     Panel foreground color
			/// </summary>
			public static readonly string PanelForeground = "ColorPanelForeground";

			/// <summary>
			///     Panel foreground color when pressed
			/// </summary>
			public static readonly string PanelForegroundPressed = "ColorPanelForegroundPressed";

			/// <summary>
			///     Panel foreground color when disabled
			/// </summary>
			public static readonly string PanelForegroundDisabled = "ColorPanelForegroundDisabled";

			/// <summary>
			///     Panel foreground color when highlighted
			/// </summary>
			public static readonly string PanelForegroundHighlight = "ColorPanelForegroundHighlight";

			/// <summary>
			///     Panel foreground color when hovered
			/// </summary>
			public static readonly string PanelForegroundHover = "ColorPanelForegroundHover";

			/// <summary>
			///     Panel border color
			/// </summary>
			public static readonly string PanelBorder = "ColorPanelBorder";

			/// <summary>
			///     Panel border color when pressed
			/// </summary>
			public static readonly string PanelBorderPressed = "ColorPanelBorderPressed";

			/// <summary>
			///     Panel border color when disabled
			/// </summary>
			public static readonly string PanelBorderDisabled = "ColorPanelBorderDisabled";

			/// <summary>
			///     Panel border color when highlighted
			/// </summary>
			public static readonly string PanelBorderHighlight = "ColorPanelBorderHighlight";

			/// <summary>
			///     Panel border color when hovered
			/// </summary>
			public static readonly string PanelBorderHover = "ColorPanelBorderHover";

			/// <summary>
			///     Panel background color
			/// </summary>
			public static readonly string PanelBackground = "ColorPanelBackground";

			/// <summary>
			///     Panel background color when pressed
			/// </summary>
			public static readonly string PanelBackgroundPressed = "ColorPanelBackgroundPressed";

			/// <summary>
			///     Panel background color when disabled
			/// </summary>
			public static readonly string PanelBackgroundDisabled = "ColorPanelBackgroundDisabled";

			/// <summary>
			///     Panel background color when highlighted
			/// </summary>
			public static readonly string PanelBackgroundHighlight = "ColorPanelBackgroundHighlight";

			/// <summary>
			///     Panel background color when hovered
			/// </summary>
			public static readonly string PanelBackgroundHover = "ColorPanelBackgroundHover";

			/// <summary>
			///     Control foreground color
			/// </summary>
			public static readonly string ControlForeground = "ColorControlForeground";

			/// <summary>
			///     Control foreground color when pressed
			/// </summary>
			public static readonly string ControlForegroundPressed = "ColorControlForegroundPressed";

			/// <summary>
			///     Control foreground color when disabled
			/// </summary>
			public static readonly string ControlForegroundDisabled = "ColorControlForegroundDisabled";

			/// <summary>
			///     Control foreground color hen highlighted
			/// </summary>
			public static readonly string ControlForegroundHighlight = "ColorControlForegroundHighlight";

			/// <summary>
			///     Control foreground color when hovered
			/// </summary>
			public static readonly string ControlForegroundHover = "ColorControlForegroundHover";

			/// <summary>
			///     Control border color
			/// </summary>
			public static readonly string ControlBorder = "ColorControlBorder";

			/// <summary>
			///     Control border color when pressed
			/// </summary>
			public static readonly string ControlBorderPressed = "ColorControlBorderPressed";

			/// <summary>
			///     Control border color when disabled
			/// </summary>
			public static readonly string ControlBorderDisabled = "ColorControlBorderDisabled";

			/// <summary>
			///     Control border color when Highlight
			/// </summary>
			public static readonly string ControlBorderHighlight = "ColorControlBorderHighlight";

			/// <summary>
			///     Control border color when Hover
			/// </summary>
			public static readonly string ControlBorderHover = "ColorControlBorderHover";

			/// <summary>
			///     Control background color
			/// </summary>
			public static readonly string ControlBackground = "ColorControlBackground";

			/// <summary>
			///     Control background color when pressed
			/// </summary>
			public static readonly string ControlBackgroundPressed = "ColorControlBackgroundPressed";

			/// <summary>
			///     Control background color when disabled
			/// </summary>
			public static readonly string ControlBackgroundDisabled = "ColorControlBackgroundDisabled";

			/// <summary>
			///     Control background color when highlighted
			/// </summary>
			public static readonly string ControlBackgroundHighlight = "ColorControlBackgroundHighlight";

			/// <summary>
			///     Control background color when hovered
			/// </summary>
			public static readonly string ControlBackgroundHover = "ColorControlBackgroundHover";

			/// <summary>
			///     Chrome foreground color
			/// </summary>
			public static readonly string ChromeForeground = "ColorChromeForeground";

			/// <summary>
			///     Chrome foreground color when pressed
			/// </summary>
			public static readonly string ChromeForegroundPressed = "ColorChromeForegroundPressed";

			/// <summary>
			///     Chrome foreground color when disabled
			/// </summary>
			public static readonly string ChromeForegroundDisabled = "ColorChromeForegroundDisabled";

			/// <summary>
			///     Chrome foreground color when MouseOver
			/// </summary>
			public static readonly string ChromeForegroundHighlight = "ColorChromeForegroundHighlight";

			/// <summary>
			///     Chrome foreground color when hovered
			/// </summary>
			public static readonly string ChromeForegroundHover = "ColorChromeForegroundHover";

			/// <summary>
			///     Chrome border color
			/// </summary>
			public static readonly string ChromeBorder = "ColorChromeBorder";

			/// <summary>
			///     Chrome border color when pressed
			/// </summary>
			public static readonly string ChromeBorderPressed = "ColorChromeBorderPressed";

			/// <summary>
			///     Chrome border color when disabled
			/// </summary>
			public static readonly string ChromeBorderDisabled = "ColorChromeBorderDisabled";

			/// <summary>
			///     Chrome border color when MouseOver
			/// </summary>
			public static readonly string ChromeBorderHighlight = "ColorChromeBorderHighlight";

			/// <summary>
			///     Chrome border color when hovered
			/// </summary>
			public static readonly string ChromeBorderHover = "ColorChromeBorderHover";

			/// <summary>
			///     Chrome background color
			/// </summary>
			public static readonly string ChromeBackground = "ColorChromeBackground";

			/// <summary>
			///     Chrome background color when pressed
			/// </summary>
			public static readonly string ChromeBackgroundPressed = "ColorChromeBackgroundPressed";

			/// <summary>
			///     Chrome background color when disabled
			/// </summary>
			public static readonly string ChromeBackgroundDisabled = "ColorChromeBackgroundDisabled";

			/// <summary>
			///     Chrome background color when MouseOver
			/// </summary>
			public static readonly string ChromeBackgroundHighlight = "ColorChromeBackgroundHighlight";

			/// <summary>
			///     Chrome background color when hovered
			/// </summary>
			public static readonly string ChromeBackgroundHover = "ColorChromeBackgroundHover";

			/// <summary>
			///     Chrome2 foreground color
			/// </summary>
			public static readonly string Chrome2Foreground = "ColorChrome2Foreground";

			/// <summary>
			///     Chrome2 foreground color when pressed
			/// </summary>
			public static readonly string Chrome2ForegroundPressed = "ColorChrome2ForegroundPressed";

			/// <summary>
			///     Chrome2 foreground color when disabled
			/// </summary>
			public static readonly string Chrome2ForegroundDisabled = "ColorChrome2ForegroundDisabled";

			/// <summary>
			///     Chrome2 foreground color when MouseOver
			/// </summary>
			public static readonly string Chrome2ForegroundHighlight = "ColorChrome2ForegroundHighlight";

			/// <summary>
			///     Chrome2 foreground color when MouseOver
			/// </summary>
			public static readonly string Chrome2ForegroundHover = "ColorChrome2ForegroundHover";

			/// <summary>
			///     Chrome2 border color
			/// </summary>
			public static readonly string Chrome2Border = "ColorChrome2Border";

			/// <summary>
			///     Chrome2 border color when pressed
			/// </summary>
			public static readonly string Chrome2BorderPressed = "ColorChrome2BorderPressed";

			/// <summary>
			///     Chrome2 border color when disabled
			/// </summary>
			public static readonly string Chrome2BorderDisabled = "ColorChrome2BorderDisabled";

			/// <summary>
			///     Chrome2 border color when MouseOver
			/// </summary>
			public static readonly string Chrome2BorderHighlight = "ColorChrome2BorderHighlight";

			/// <summary>
			///     Chrome2 border color when MouseOver
			/// </summary>
			public static readonly string Chrome2BorderHover = "ColorChrome2BorderHover";

			/// <summary>
			///     Chrome2 background color
			/// </summary>
			public static readonly string Chrome2Background = "ColorChrome2Background";

			/// <summary>
			///     Chrome2 background color when pressed
			/// </summary>
			public static readonly string Chrome2BackgroundPressed = "ColorChrome2BackgroundPressed";

			/// <summary>
			///     Chrome2 background color when disabled
			/// </summary>
			public static readonly string Chrome2BackgroundDisabled = "ColorChrome2BackgroundDisabled";

			/// <summary>
			///     Chrome2 background color when highlighted
			/// </summary>
			public static readonly string Chrome2BackgroundHighlight = "ColorChrome2BackgroundHighlight";

			/// <summary>
			///     Chrome2 background color when hovered
			/// </summary>
			public static readonly string Chrome2BackgroundHover = "ColorChrome2BackgroundHover";

			/// <summary>
			///     Secondary accent color
			/// </summary>
			public static readonly string AccentA = "ColorAccentA";

			/// <summary>
			///     Secondary accent color when pressed
			/// </summary>
			public static readonly string AccentAPressed = "ColorAccentAPressed";

			/// <summary>
			///     Secondary accent color when disabled
			/// </summary>
			public static readonly string AccentADisabled = "ColorAccentADisabled";

			/// <summary>
			///     Secondary accent color when hovered
			/// </summary>
			public static readonly string AccentAHover = "ColorAccentAHover";

			/// <summary>
			///     Secondary accent color
			/// </summary>
			public static readonly string AccentB = "ColorAccentB";

			/// <summary>
			///     Secondary accent color when pressed
			/// </summary>
			public static readonly string AccentBPressed = "ColorAccentBPressed";

			/// <summary>
			///     Secondary accent color when disabled
			/// </summary>
			public static readonly string AccentBDisabled = "ColorAccentBDisabled";

			/// <summary>
			///     Secondary accent color when hovered
			/// </summary>
			public static readonly string AccentBHover = "ColorAccentBHover";

			/// <summary>
			/// This pairs with Brushes.ForegroundError. Unlike Brushes, this group has no
			/// ForegroundDisabled key.
			/// </summary>
			public static readonly string ForegroundError = "ColorForegroundError";

			/// <summary>
			///     Level 1 foreground, used for primary text
			/// </summary>
			public static readonly string Foreground = "ColorForeground";

			/// <summary>
			///     Level 1 foreground, used for success text
			/// </summary>
			public static readonly string ForegroundSuccess = "ColorForegroundSuccess";

			/// <summary>
			///     Level 1 foreground, used for pending text
			/// </summary>
			public static readonly string ForegroundPending = "ColorForegroundPending";

			/// <summary>
			///     Level 2 foreground, used for secondary text (Less importance)
			/// </summary>
			public static readonly string ForegroundSecondary = "ColorForegroundSecondary";

			/// <summary>
			///     Level 3 foreground, used for tertiary text (Subtext?)
			/// </summary>
			public static readonly string ForegroundTertiary = "ColorForegroundTertiary";

			/// <summary>
			///     Level 4 foreground, used for quaternary text (Caption Text)
			/// </summary>
			public static readonly string ForegroundQuaternary = "ColorForegroundQuaternary";

			/// <summary>
			///     Level 5 foreground, used for quinary text
			/// </summary>
			public static readonly string ForegroundQuinary = "ColorForegroundQuinary";

			/// <summary>
			///     Level 1 error background
			/// </summary>
			public static readonly string BackgroundError = "ColorBackgroundError";

			/// <summary>
			/// This name exists only as a Color key, because Brushes defines no ForegroundIcon
			/// field. Code that needs a brush key under this name has none to use.
			/// </summary>
			public static readonly string ForegroundIcon = "ColorForegroundIcon";

			#endregion

			#region Theme ColorsAndBrushes

			/// <summary>
			/// These ten keys follow the same pattern, "Color" plus the letter. Brushes.A to J use
			/// "Brush" plus the same letter.
			/// </summary>
			public static readonly string A = "ColorA";
			public static readonly string B = "ColorB";
			public static readonly string C = "ColorC";
			public static readonly string D = "ColorD";
			public static readonly string E = "ColorE";
			public static readonly string F = "ColorF";
			public static readonly string G = "ColorG";
			public static readonly string H = "ColorH";
			public static readonly string I = "ColorI";
			public static readonly string J = "ColorJ";
			
			#endregion

			#region Workspace Colors

			/// <summary>
			/// These five keys pair one to one with the RxPath fields in Brushes, with the prefix
			/// changed from "Color" to "Brush".
			/// </summary>
			public static readonly string RxPathRegular = "ColorRxPathRegular";
			public static readonly string RxPathVar = "ColorRxPathVar";
			public static readonly string RxPathKeyword = "ColorRxPathKeyword";
			public static readonly string RxPathLiteral = "ColorRxPathLiteral";
			public static readonly string RxPathEditBackground = "ColorRxPathEditBackground";

			/// <summary>
			/// The four workspace keys have matching fields in Brushes. The trailing digits are
			/// part of the key string itself.
			/// </summary>
			public static readonly string WorkspaceBackground = "ColorWorkspaceBackground";
			public static readonly string WorkspaceItemBackground1 = "ColorWorkspaceItemBackground1";
			public static readonly string WorkspaceItemBackground2 = "ColorWorkspaceItemBackground2";
			public static readonly string WorkspaceSeparator = "ColorWorkspaceSeparator";

			/// <summary>
			/// Brushes has no field with this name, so this key exists only as a Color entry.
			/// </summary>
			public static readonly string WFPropertyGridGroupsBackground = "ColorWFPropertyGridGroupsBackground";
			
			#endregion
		}

		/// <summary>
		/// Every value is "Brush" followed by the field name. The different prefix keeps a Color
		/// key and a Brush key with the same field name distinct, since keys must be unique within
		/// one ResourceDictionary. Hide, ForegroundDisabled and HyperlinkForeground have no Color
		/// counterpart.
		/// </summary>
		public static class Brushes
		{
			/// <summary>
			///     Panel foreground color
			/// </summary>
			public static readonly string PanelForeground = "BrushPanelForeground";

			/// <summary>
			///     Panel foreground color when pressed
			/// </summary>
			public static readonly string PanelForegroundPressed = "BrushPanelForegroundPressed";

			/// <summary>
			///     Panel foreground color when disabled
			/// </summary>
			public static readonly string PanelForegroundDisabled = "BrushPanelForegroundDisabled";

			/// <summary>
			///     Panel foreground color when highlighted
			/// </summary>
			public static readonly string PanelForegroundHighlight = "BrushPanelForegroundHighlight";

			/// <summary>
			///     Panel foreground color when hovered
			/// </summary>
			public static readonly string PanelForegroundHover = "BrushPanelForegroundHover";

			/// <summary>
			///     Panel border color
			/// </summary>
			public static readonly string PanelBorder = "BrushPanelBorder";

			/// <summary>
			///     Panel border color when pressed
			/// </summary>
			public static readonly string PanelBorderPressed = "BrushPanelBorderPressed";

			/// <summary>
			///     Panel border color when disabled
			/// </summary>
			public static readonly string PanelBorderDisabled = "BrushPanelBorderDisabled";

			/// <summary>
			///     Panel border color when highlighted
			/// </summary>
			public static readonly string PanelBorderHighlight = "BrushPanelBorderHighlight";

			/// <summary>
			///     Panel border color when hovered
			/// </summary>
			public static readonly string PanelBorderHover = "BrushPanelBorderHover";

			/// <summary>
			///     Panel background color
			/// </summary>
			public static readonly string PanelBackground = "BrushPanelBackground";

			/// <summary>
			///     Panel background color when pressed
			/// </summary>
			public static readonly string PanelBackgroundPressed = "BrushPanelBackgroundPressed";

			/// <summary>
			///     Panel background color when disabled
			/// </summary>
			public static readonly string PanelBackgroundDisabled = "BrushPanelBackgroundDisabled";

			/// <summary>
			///     Panel background color when highlighted
			/// </summary>
			public static readonly string PanelBackgroundHighlight = "BrushPanelBackgroundHighlight";

			/// <summary>
			///     Panel background color when hovered
			/// </summary>
			public static readonly string PanelBackgroundHover = "BrushPanelBackgroundHover";

			/// <summary>
			///     Control foreground color
			/// </summary>
			public static readonly string ControlForeground = "BrushControlForeground";

			/// <summary>
			///     Control foreground color when pressed
			/// </summary>
			public static readonly string ControlForegroundPressed = "BrushControlForegroundPressed";

			/// <summary>
			///     Control foreground color when disabled
			/// </summary>
			public static readonly string ControlForegroundDisabled = "BrushControlForegroundDisabled";

			/// <summary>
			///     Control foreground color hen highlighted
			/// </summary>
			public static readonly string ControlForegroundHighlight = "BrushControlForegroundHighlight";

			/// <summary>
			///     Control foreground color when hovered
			/// </summary>
			public static readonly string ControlForegroundHover = "BrushControlForegroundHover";

			/// <summary>
			///     Control border color
			/// </summary>
			public static readonly string ControlBorder = "BrushControlBorder";

			/// <summary>
			///     Control border color when pressed
			/// </summary>
			public static readonly string ControlBorderPressed = "BrushControlBorderPressed";

			/// <summary>
			///     Control border color when disabled
			/// </summary>
			public static readonly string ControlBorderDisabled = "BrushControlBorderDisabled";

			/// <summary>
			///     Control border color when highlighted
			/// </summary>
			public static readonly string ControlBorderHighlight = "BrushControlBorderHighlight";

			/// <summary>
			///     Control border color when hovered
			/// </summary>
			public static readonly string ControlBorderHover = "BrushControlBorderHover";

			/// <summary>
			///     Control background color
			/// </summary>
			public static readonly string ControlBackground = "BrushControlBackground";

			/// <summary>
			///     Control background color when pressed
			/// </summary>
			public static readonly string ControlBackgroundPressed = "BrushControlBackgroundPressed";

			/// <summary>
			///     Control background color when disabled
			/// </summary>
			public static readonly string ControlBackgroundDisabled = "BrushControlBackgroundDisabled";

			/// <summary>
			///     Control background color when highlighted
			/// </summary>
			public static readonly string ControlBackgroundHighlight = "BrushControlBackgroundHighlight";

			/// <summary>
			///     Control background color when hovered
			/// </summary>
			public static readonly string ControlBackgroundHover = "BrushControlBackgroundHover";

			/// <summary>
			///     Chrome foreground Brush
			/// </summary>
			public static readonly string ChromeForeground = "BrushChromeForeground";

			/// <summary>
			///     Chrome foreground color when pressed
			/// </summary>
			public static readonly string ChromeForegroundPressed = "BrushChromeForegroundPressed";

			/// <summary>
			///     Chrome foreground color when disabled
			/// </summary>
			public static readonly string ChromeForegroundDisabled = "BrushChromeForegroundDisabled";

			/// <summary>
			///     Chrome foreground color when highlighted
			/// </summary>
			public static readonly string ChromeForegroundHighlight = "BrushChromeForegroundHighlight";

			/// <summary>
			///     Chrome foreground color when hovered
			/// </summary>
			public static readonly string ChromeForegroundHover = "BrushChromeForegroundHover";

			/// <summary>
			///     Chrome border color
			/// </summary>
			public static readonly string ChromeBorder = "BrushChromeBorder";

			/// <summary>
			///     Chrome border color when pressed
			/// </summary>
			public static readonly string ChromeBorderPressed = "BrushChromeBorderPressed";

			/// <summary>
			///     Chrome border color when disabled
			/// </summary>
			public static readonly string ChromeBorderDisabled = "BrushChromeBorderDisabled";

			/// <summary>
			///     Chrome border color when highlighted
			/// </summary>
			public static readonly string ChromeBorderHighlight = "BrushChromeBorderHighlight";

			/// <summary>
			///     Chrome border color when hovered
			/// </summary>
			public static readonly string ChromeBorderHover = "BrushChromeBorderHover";

			/// <summary>
			///     Chrome background color
			/// </summary>
			public static readonly string ChromeBackground = "BrushChromeBackground";

			/// <summary>
			///     Chrome background color when pressed
			/// </summary>
			public static readonly string ChromeBackgroundPressed = "BrushChromeBackgroundPressed";

			/// <summary>
			///     Chrome background color when disabled
			/// </summary>
			public static readonly string ChromeBackgroundDisabled = "BrushChromeBackgroundDisabled";

			/// <summary>
			///     Chrome background color when highlighted
			/// </summary>
			public static readonly string ChromeBackgroundHighlight = "BrushChromeBackgroundHighlight";

			/// <summary>
			///     Chrome background color when hovered
			/// </summary>
			public static readonly string ChromeBackgroundHover = "BrushChromeBackgroundHover";

			/// <summary>
			///     Chrome2 foreground Brush
			/// </summary>
			public static readonly string Chrome2Foreground = "BrushChrome2Foreground";

			/// <summary>
			///     Chrome2 foreground color when pressed
			/// </summary>
			public static readonly string Chrome2ForegroundPressed = "BrushChrome2ForegroundPressed";

			/// <summary>
			///     Chrome2 foreground color when disabled
			/// </summary>
			public static readonly string Chrome2ForegroundDisabled = "BrushChrome2ForegroundDisabled";

			/// <summary>
			///     Chrome2 foreground color when highlighted
			/// </summary>
			public static readonly string Chrome2ForegroundHighlight = "BrushChrome2ForegroundHighlight";

			/// <summary>
			///     Chrome2 foreground color when hovered
			/// </summary>
			public static readonly string Chrome2ForegroundHover = "BrushChrome2ForegroundHover";

			/// <summary>
			///     Chrome2 border color
			/// </summary>
			public static readonly string Chrome2Border = "BrushChrome2Border";

			/// <summary>
			///     Chrome2 border color when pressed
			/// </summary>
			public static readonly string Chrome2BorderPressed = "BrushChrome2BorderPressed";

			/// <summary>
			///     Chrome2 border color when disabled
			/// </summary>
			public static readonly string Chrome2BorderDisabled = "BrushChrome2BorderDisabled";

			/// <summary>
			///     Chrome2 border color when highlighted
			/// </summary>
			public static readonly string Chrome2BorderHighlight = "BrushChrome2BorderHighlight";

			/// <summary>
			///     Chrome2 border color when hovered
			/// </summary>
			public static readonly string Chrome2BorderHover = "BrushChrome2BorderHover";

			/// <summary>
			///     Chrome2 background color
			/// </summary>
			public static readonly string Chrome2Background = "BrushChrome2Background";

			/// <summary>
			///     Chrome2 background color when pressed
			/// </summary>
			public static readonly string Chrome2BackgroundPressed = "BrushChrome2BackgroundPressed";

			/// <summary>
			///     Chrome2 background color when disabled
			/// </summary>
			public static readonly string Chrome2BackgroundDisabled = "BrushChrome2BackgroundDisabled";

			/// <summary>
			///     Chrome2 background color when highlighted
			/// </summary>
			public static readonly string Chrome2BackgroundHighlight = "BrushChrome2BackgroundHighlight";

			/// <summary>
			///     Chrome2 background color when hovered
			/// </summary>
			public static readonly string Chrome2BackgroundHover = "BrushChrome2BackgroundHover";

			/// <summary>
			///     Used to Hide control elements
			/// </summary>
			public static readonly string Hide = "BrushHide";

			/// <summary>
			///     Level 1 foreground, used for primary text
			/// </summary>
			public static readonly string Foreground = "BrushForeground";

			/// <summary>
			///     Level 1 foreground, used for disabled text
			/// </summary>
			public static readonly string ForegroundDisabled = "BrushForegroundDisabled";

			/// <summary>
			///     Level 1 foreground, used for error text
			/// </summary>
			public static readonly string ForegroundError = "BrushForegroundError";

			/// <summary>
			///     Level 1 foreground, used for success text
			/// </summary>
			public static readonly string ForegroundSuccess = "BrushForegroundSuccess";

			/// <summary>
			///     Level 1 foreground, used for pending text
			/// </summary>
			public static readonly string ForegroundPending = "BrushForegroundPending";

			/// <summary>
			///     Level 2 foreground, used for secondary text (Less importance)
			/// </summary>
			public static readonly string ForegroundSecondary = "BrushForegroundSecondary";

			/// <summary>
			///     Level 3 foreground, used for tertiary text (Subtext?)
			/// </summary>
			public static readonly string ForegroundTertiary = "BrushForegroundTertiary";

			/// <summary>
			///     Level 4 foreground, used for quaternary text (Caption Text)
			/// </summary>
			public static readonly string ForegroundQuaternary = "BrushForegroundQuaternary";

			/// <summary>
			///     Level 5 foreground, used for quinary text
			/// </summary>
			public static readonly string ForegroundQuinary = "BrushForegroundQuinary";

			/// <summary>
			///     Level 1 error background
			/// </summary>
			public static readonly string BackgroundError = "BrushBackgroundError";

			/// <summary>
			/// This is "Brush" plus the letter, matching Color.A to J. Their position among the
			/// fields differs from Color, but field order has no effect on lookup.
			/// </summary>
			public static readonly string A = "BrushA";

			public static readonly string B = "BrushB";

			public static readonly string C = "BrushC";

			public static readonly string D = "BrushD";

			public static readonly string E = "BrushE";

			public static readonly string F = "BrushF";

			public static readonly string G = "BrushG";

			public static readonly string H = "BrushH";

			public static readonly string I = "BrushI";

			public static readonly string J = "BrushJ";
			

			/// <summary>
			///     Secondary accent color
			/// </summary>
			public static readonly string AccentA = "BrushAccentA";

			/// <summary>
			///     Secondary accent color when pressed
			/// </summary>
			public static readonly string AccentAPressed = "BrushAccentAPressed";

			/// <summary>
			///     Secondary accent color when disabled
			/// </summary>
			public static readonly string AccentADisabled = "BrushAccentADisabled";

			/// <summary>
			///     Secondary accent color when hovered
			/// </summary>
			public static readonly string AccentAHover = "BrushAccentAHover";

			/// <summary>
			///     Secondary accent color
			/// </summary>
			public static readonly string AccentB = "BrushAccentB";

			/// <summary>
			///     Secondary accent color when pressed
			/// </summary>
			public static readonly string AccentBPressed = "BrushAccentBPressed";

			/// <summary>
			///     Secondary accent color when disabled
			/// </summary>
			public static readonly string AccentBDisabled = "BrushAccentBDisabled";

			/// <summary>
			///     Secondary accent color when hovered
			/// </summary>
			public static readonly string AccentBHover = "BrushAccentBHover";
			#region Workspace Brushes

			/// <summary>
			/// These pair with the five Color RxPath keys and differ only in the prefix.
			/// </summary>
			public static readonly string RxPathRegular = "BrushRxPathRegular";
			public static readonly string RxPathVar = "BrushRxPathVar";
			public static readonly string RxPathKeyword = "BrushRxPathKeyword";
			public static readonly string RxPathLiteral = "BrushRxPathLiteral";
			public static readonly string RxPathEditBackground = "BrushRxPathEditBackground";

			/// <summary>
			/// These pair with the four Color workspace keys. No brush key corresponds to
			/// WFPropertyGridGroupsBackground.
			/// </summary>
			public static readonly string WorkspaceBackground = "BrushWorkspaceBackground";
			public static readonly string WorkspaceItemBackground1 = "BrushWorkspaceItemBackground1";
			public static readonly string WorkspaceItemBackground2 = "BrushWorkspaceItemBackground2";
			public static readonly string WorkspaceSeparator = "BrushWorkspaceSeparator";

			/// <summary>
			/// MessageBoxDialog.xaml sets the help link foreground with the literal
			/// "BrushHyperlinkForeground". Renaming this value also requires changing that markup
			/// and every theme dictionary.
			/// </summary>
			public static readonly string HyperlinkForeground = "BrushHyperlinkForeground";
			#endregion
		}


	}
}
