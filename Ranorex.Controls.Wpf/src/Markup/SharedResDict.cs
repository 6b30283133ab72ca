using System;
using System.Collections.Generic;
using System.Windows;

namespace Ranorex.Controls.Wpf.Markup
{
    /// <summary>
    /// Shares a single instance of an (XAML resource dictionary) among all of its references
    /// </summary>
    public class SharedResDict : ResourceDictionary
    {
        /// <summary>
        /// Static cache keyed by Uri. The first dictionary that loads a source stays the shared
        /// instance for the lifetime of the process.
        /// </summary>
        static readonly Dictionary<Uri, ResourceDictionary> sharedDictionaries = new Dictionary<Uri, ResourceDictionary>();

        Uri source;
        new public Uri Source
        {
            get { return source; }
            set 
            {
                source = value;
                // Later dictionaries with the same Uri merge in the cached instance instead of
                // loading the file again.
                if (!sharedDictionaries.ContainsKey(source))
                {
                    //load in the dictionary
                    base.Source = value;
                    sharedDictionaries.Add(value, this);
                }
                else
                {
                    //share the dictionary
                    //complete this new dictionary in the shared one
                    MergedDictionaries.Add(sharedDictionaries[value]);
                }
            }
        }
    }
}
