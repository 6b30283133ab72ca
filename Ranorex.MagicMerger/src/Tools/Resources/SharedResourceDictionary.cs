/*
 * Caches resource dictionaries by source URI for the whole process. The first instance to set a
 * given Source loads it and registers itself. Later instances with the same URI merge that cached
 * instance instead of loading the resources again.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Ranorex.Tools.Resources
{
    /// <summary>
    /// Shared resource dictionary loader.
    /// source: StackOverflow question#337675
    /// </summary>
    public class SharedResourceDictionary : ResourceDictionary
    {
        /// <summary>
        /// Static and never cleared here, so an entry lives for the life of the process.
        /// </summary>
        static Dictionary<Uri, ResourceDictionary> sharedDictionaries = new Dictionary<Uri, ResourceDictionary>();

        Uri sourceUri;

        /// <inheritdoc />
        public new Uri Source
        {
            get { return sourceUri; }
            set
            {
                sourceUri = value;

                if(!sharedDictionaries.ContainsKey(value))
                {
                    base.Source = value;
                    sharedDictionaries.Add(value, this);
                }
                else
                {
                    MergedDictionaries.Add(sharedDictionaries[value]);
                }
            }
        }
    }
}
