/*
 * Lets XAML use a converter type as a markup extension. It returns one lazily created T, shared by
 * every use of the same closed generic type.
 */
using System.Windows.Data;
using System.Windows.Markup;

namespace Ranorex.Dex.Client.Api.Controls.Wpf.MarkupExtensions
{
    public abstract class ConverterMarkupExtension<T> : MarkupExtension where T : class, IValueConverter, new()
    {
        private static T converter;

        public override object ProvideValue(System.IServiceProvider serviceProvider)
        {
            return converter ?? (converter = new T());
        }
    }
}
