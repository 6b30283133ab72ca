/*
 * Activates the dark theme with a four-colour palette and checks that the generated style sheet is
 * a complete style block whose rules carry those colours.
 */
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Libs.FormsTheme;
using Xunit;

namespace ICSharpCode.StartPage.UI.Tests
{
    public class StyleSheetTests
    {
        /// <summary>
        /// The start page's style block takes its colours from the active theme's palette.
        /// </summary>
        [Fact]
        public void WritesTheStyleBlockInTheActiveThemesColours()
        {
            WinFormsTheme.ActivateTheme(Themes.Dark, new Dictionary<string, Color>
            {
                ["ColorPanelBackground"] = Color.FromArgb(0x1E, 0x1F, 0x22),
                ["ColorPanelForeground"] = Color.FromArgb(0xF0, 0xF1, 0xF2),
                ["ColorControlBackground"] = Color.FromArgb(0x2B, 0x2C, 0x2D),
                ["ColorControlBorder"] = Color.FromArgb(0x55, 0x56, 0x57),
            });

            var css = new StyleSheet().TransformText();

            Assert.StartsWith("\r\n<style type=\"text/css\">", css);
            Assert.EndsWith("</style>\r\n\r\n", css);
            // The panel background 0x1E, 0x1F, 0x22 appears as #1E1F22 and the foreground as
            // #F0F1F2, in uppercase hex RGB.
            Assert.Contains("background-color: #1E1F22;\r\n\tcolor: #F0F1F2;", css);
            Assert.Contains("border-top: 1px solid #555657;", css);
            Assert.Contains(".navigationBox {\r\n\tpadding:10px;\r\n\tbackground-color: #2B2C2D;", css);
        }
    }
}
