/*
 * A non-generic Dictionary<String, Brush> subtype, so XAML can instantiate it by name.
 */
using System;
using System.Windows.Media;

namespace Ranorex.Dex.Client.Wpf.ValueConverters
{
    public class TextToColorMap : System.Collections.Generic.Dictionary<String, Brush>
    {
    }
}
