/*
 * Two converter delegates test whether a button's content is a WPF Image and return opposite
 * booleans, ignoring the converter parameter.
 */
using System.Windows;
using System.Windows.Controls;

using Ranorex.Mvvm.Converters;


namespace Ranorex.Controls.Wpf.Templates.Trees
{
    internal static class FuncConverters
    {
        public static readonly FuncConvertDelegate ConvertButtonContentTypeIsImage = (v, parameter) => v is Image;
        public static readonly FuncConvertDelegate ConvertButtonContentTypeNotImage = (v, parameter) => !(v is Image);
    }
}
