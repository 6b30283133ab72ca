namespace Ranorex.Libs.FormsTheme
{
    /// <summary>
    /// The palette colors WinForms controls are painted with, keyed as in the theme's color resources ("Color" and the name).
    /// </summary>
    public static class ThemeColors
    {
        public static readonly ThemeColor A = new ThemeColor("ColorA");
        public static readonly ThemeColor AccentB = new ThemeColor("ColorAccentB");
        public static readonly ThemeColor B = new ThemeColor("ColorB");
        public static readonly ThemeColor BackgroundError = new ThemeColor("ColorBackgroundError");
        public static readonly ThemeColor Chrome2Background = new ThemeColor("ColorChrome2Background");
        public static readonly ThemeColor Chrome2BackgroundHover = new ThemeColor("ColorChrome2BackgroundHover");
        public static readonly ThemeColor Chrome2Foreground = new ThemeColor("ColorChrome2Foreground");
        public static readonly ThemeColor Chrome2ForegroundHighlight = new ThemeColor("ColorChrome2ForegroundHighlight");
        public static readonly ThemeColor Chrome2ForegroundHover = new ThemeColor("ColorChrome2ForegroundHover");
        public static readonly ThemeColor Chrome2ForegroundPressed = new ThemeColor("ColorChrome2ForegroundPressed");
        public static readonly ThemeColor ChromeBackground = new ThemeColor("ColorChromeBackground");
        public static readonly ThemeColor ChromeBackgroundHover = new ThemeColor("ColorChromeBackgroundHover");
        public static readonly ThemeColor ChromeBorder = new ThemeColor("ColorChromeBorder");
        public static readonly ThemeColor ChromeBorderHighlight = new ThemeColor("ColorChromeBorderHighlight");
        public static readonly ThemeColor ChromeForeground = new ThemeColor("ColorChromeForeground");
        public static readonly ThemeColor ChromeForegroundDisabled = new ThemeColor("ColorChromeForegroundDisabled");
        public static readonly ThemeColor ControlBackground = new ThemeColor("ColorControlBackground");
        public static readonly ThemeColor ControlBackgroundDisabled = new ThemeColor("ColorControlBackgroundDisabled");
        public static readonly ThemeColor ControlBackgroundHighlight = new ThemeColor("ColorControlBackgroundHighlight");
        public static readonly ThemeColor ControlBackgroundHover = new ThemeColor("ColorControlBackgroundHover");
        public static readonly ThemeColor ControlBackgroundPressed = new ThemeColor("ColorControlBackgroundPressed");
        public static readonly ThemeColor ControlBorder = new ThemeColor("ColorControlBorder");
        public static readonly ThemeColor ControlBorderDisabled = new ThemeColor("ColorControlBorderDisabled");
        public static readonly ThemeColor ControlBorderHover = new ThemeColor("ColorControlBorderHover");
        public static readonly ThemeColor ControlForeground = new ThemeColor("ColorControlForeground");
        public static readonly ThemeColor ControlForegroundDisabled = new ThemeColor("ColorControlForegroundDisabled");
        public static readonly ThemeColor ControlForegroundHighlight = new ThemeColor("ColorControlForegroundHighlight");
        public static readonly ThemeColor F = new ThemeColor("ColorF");
        public static readonly ThemeColor ForegroundSecondary = new ThemeColor("ColorForegroundSecondary");
        public static readonly ThemeColor ForegroundTertiary = new ThemeColor("ColorForegroundTertiary");
        public static readonly ThemeColor H = new ThemeColor("ColorH");
        public static readonly ThemeColor I = new ThemeColor("ColorI");
        public static readonly ThemeColor PanelBackground = new ThemeColor("ColorPanelBackground");
        public static readonly ThemeColor PanelBackgroundHover = new ThemeColor("ColorPanelBackgroundHover");
        public static readonly ThemeColor PanelBackgroundPressed = new ThemeColor("ColorPanelBackgroundPressed");
        public static readonly ThemeColor PanelBorder = new ThemeColor("ColorPanelBorder");
        public static readonly ThemeColor PanelBorderHighlight = new ThemeColor("ColorPanelBorderHighlight");
        public static readonly ThemeColor PanelBorderHover = new ThemeColor("ColorPanelBorderHover");
        public static readonly ThemeColor PanelForeground = new ThemeColor("ColorPanelForeground");
        public static readonly ThemeColor PanelForegroundDisabled = new ThemeColor("ColorPanelForegroundDisabled");
        public static readonly ThemeColor RanorexOrange = new ThemeColor("ColorRanorexOrange");
        public static readonly ThemeColor RxPathEditBackground = new ThemeColor("ColorRxPathEditBackground");
        public static readonly ThemeColor RxPathKeyword = new ThemeColor("ColorRxPathKeyword");
        public static readonly ThemeColor RxPathLiteral = new ThemeColor("ColorRxPathLiteral");
        public static readonly ThemeColor RxPathRegular = new ThemeColor("ColorRxPathRegular");
        public static readonly ThemeColor RxPathVar = new ThemeColor("ColorRxPathVar");
        public static readonly ThemeColor WFPropertyGridGroupsBackground = new ThemeColor("ColorWFPropertyGridGroupsBackground");
        public static readonly ThemeColor WorkspaceBackground = new ThemeColor("ColorWorkspaceBackground");
        public static readonly ThemeColor WorkspaceItemBackground1 = new ThemeColor("ColorWorkspaceItemBackground1");
    }
}
