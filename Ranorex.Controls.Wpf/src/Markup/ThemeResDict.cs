/*
 * A resource dictionary whose source is chosen by the current WinForms theme state. When theming
 * is enabled, the ThemeSourceTemplate setter fills in placeholders with the active theme's affix
 * and name; when it is disabled, only the ThemingDisabledSource setter loads anything. Each setter
 * ignores its value in the other state, and both pass the result to the SharedResDict source, so
 * one dictionary per URI is loaded and shared. Setting Source directly always throws.
 */
using System;
using System.Windows;
using Ranorex.Libs.FormsTheme;
using NLog;

namespace Ranorex.Controls.Wpf.Markup
{
    /// <summary>
    /// Themed resource dictionary for extending (nondefault) resources with theming enabled. 
    /// Templates resolve to placeholder <c>$_TK$</c> for theme keys and <c>$TNAME$</c>
    /// </summary>
    public sealed class ThemeResDict : SharedResDict
    {
        public ThemeResDict()
        {
        }

        #region Source
        new public Uri Source
        {
            set
            {
                //It is the theming disabled setting that must be set, not the Source itself            
                throw new System.NotSupportedException("Please use the 'ThemeSourceTemplate' and 'ThemingDisabledSource' properties to specify the calculated source.");
            }
            get { return base.Source; }
        }
        #endregion ThemeSource

        #region SourceTemplate 
        /// <summary>
        /// The getter returns the resolved URI, not the template text.
        /// </summary>
        public string ThemeSourceTemplate
        {
            get { return base.Source.ToString();  }
            set
            {
                if (WinFormsTheme.IsEnabled)
                {
                    string actualPath = TransformTemplate(value);
                    logger.Trace("Using theme resource template resolved as '" + actualPath + "'.");
                    // Any '$' left after replacement means a placeholder was not resolved, so
                    // loading is refused.
                    if (actualPath.Contains("$"))
                    {

                        throw new ArgumentException("Failed to resolve all template place holders, partially resolved template is: " + actualPath);

                    }
                    // The resolved text must be an absolute URI, since the single-argument Uri
                    // constructor rejects relative strings.
                    base.Source = new Uri(actualPath);
                }
                else
                {
                    logger.Trace("Ignoring theme resource dictionary template '" + value + "' because theming is disabled.");
                }
            }        
        }
        #endregion

        #region ThemingDisabledSource
        public Uri ThemingDisabledSource
        {
            get { return base.Source; }
            set
            {
                if (!WinFormsTheme.IsEnabled)
                {
                    logger.Trace($"Using theming disabled theme resource dictionary source '{value}'.");
                    base.Source = value;
                }
                else
                {
                    logger.Trace($"Ignoring theming disabled theme resource '{value}' because theming is enabled.");
                }
            }
        }
        #endregion
        
        /// <summary>
        /// Example: with Affix 'Blue' and Name 'Light', '$TNAME$/Colors$_TK$.xaml' becomes
        /// 'Light/Colors_Blue.xaml'; with a blank Affix, '$_TK$' is simply removed, giving
        /// 'Light/Colors.xaml'.
        /// </summary>
        private static string TransformTemplate(string input)
        {
            //Ranorex theme keys dont have affixes in their keys
            var affix = string.IsNullOrWhiteSpace(WinFormsTheme.Active.Affix) ? string.Empty : "_" + WinFormsTheme.Active.Affix;
            return input
                .Replace("$_TK$", affix)
                .Replace("$TNAME$", WinFormsTheme.Active.Name);
        }

        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

    }
}
