using System;
using System.ComponentModel;
using System.Globalization;

namespace Ranorex.Core.Repository
{
    /// <summary>
    /// Property grid converter for the code generation names of a repository (class name, namespace):
    /// the text is taken as typed, surrounding white space removed.
    /// </summary>
    internal sealed class RepositoryCodeConvertFromStringConverter : StringConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = value as string;
            if (text != null)
                return text.Trim();
            return base.ConvertFrom(context, culture, value);
        }
    }
}
