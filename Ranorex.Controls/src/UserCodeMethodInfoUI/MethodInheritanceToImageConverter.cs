/*
 * Picks a 16-pixel icon for a wrapped user code method. External test methods get the collection
 * icon, inherited ones get the derived icon, and all others get the local icon.
 */
using Ranorex.Controls.Infrastructure.Extensions;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Ranorex.Controls.Infrastructure.Converters;

namespace Ranorex.Controls.UserCodeMethodInfoUI
{
    internal sealed class MethodInheritanceToImageConverter : NoConvertBackConverter
    {
        public static readonly IValueConverter Instance = new MethodInheritanceToImageConverter();

        /// <summary>
        /// The bitmaps are converted once, when the type loads, and every binding shares them
        /// through the single Instance.
        /// </summary>
        private static readonly BitmapSource InheritedImage = Images.UserCode_DerivedMethod16.ToBitmapSource();
        private static readonly BitmapSource DefaultImage = Images.UserCode_LocalMethod16.ToBitmapSource();
        private static readonly BitmapSource ExternalImage = Images.UserCode_CollectionMethod16.ToBitmapSource();

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This is a direct cast, so a value that is not a StandardValueWrapper throws. The
            // external check runs first, so a method that is both external and inherited shows the
            // external icon.
            var uvalue = (Core.Recorder.UserCodeMethodInfo.StandardValueWrapper)value;
            return uvalue.WrappedInfo.IsExternalTestMethod 
                ? ExternalImage 
                : uvalue.WrappedInfo.IsInherited
                    ? InheritedImage
                    : DefaultImage;
        }
    }
}
