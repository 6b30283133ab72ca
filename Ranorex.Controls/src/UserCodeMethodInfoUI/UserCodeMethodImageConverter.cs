/*
 * Chooses the icon for a group header string. The local-and-derived label, which the dialog uses
 * for merged local methods, gets the local method icon, and any other class name gets the
 * collection icon.
 */
using Ranorex.Controls.Infrastructure.Extensions;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Ranorex.Controls.Infrastructure.Converters;

namespace Ranorex.Controls.UserCodeMethodInfoUI
{
    internal class UserCodeMethodImageConverter : NoConvertBackConverter
    {
        public static readonly IValueConverter Instance = new UserCodeMethodImageConverter();

        private static readonly BitmapSource UserCodeMethodImage = Images.UserCode_LocalMethod16.ToBitmapSource();
        private static readonly BitmapSource MyCollectionImage = Images.UserCode_CollectionMethod16.ToBitmapSource();

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-string value throws on this cast. Null passes the cast and gets the collection
            // icon.
            var svalue = (string) value;
            return svalue == MethodViewResources.LocalAndDerivedMethods
                ? UserCodeMethodImage
                : MyCollectionImage;
        }
    }
}
