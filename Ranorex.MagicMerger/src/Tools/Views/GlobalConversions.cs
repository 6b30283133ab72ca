using System;
using System.Windows.Media.Imaging;
using Ranorex.Tools.ViewModels.Implementations.Runtime.Utils;
using System.Windows;


namespace Ranorex.Tools.Views
{
    /// <summary>
    /// Global lambda proxies for xaml converter.
    /// </summary>
    public static class GlobalConversions
    {
        /// <summary>
        /// Tries to find an icon in <see cref="ResourceDictionary"/> by the name of a conflicting item.
        /// </summary>
        public static readonly Func<object, object, object> NodeToIcon = (input, resources) =>
        {
            // Fallback key: names without an icon of their own get the resource named after this
            // category.
            var category = ConflictedNodeTypeCategory.Ts_Parameter;
            try
            {
                var dictionary = (ResourceDictionary) resources;
                var text = (string) input;

                var icon = (BitmapImage) dictionary[text];

                // A missing key yields null from the dictionary, which selects the fallback icon.
                return icon ?? (BitmapImage)dictionary[category.ToString()];
            }
            catch
            {
                // A wrong input type, a resource that is not a bitmap or a null name all end here
                // with no icon.
                return null;
            }
        };

    }
}
