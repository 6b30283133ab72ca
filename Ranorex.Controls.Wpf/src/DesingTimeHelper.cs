/*
 * Reports whether the code is running in a visual designer by asking WPF about a new
 * DependencyObject.
 */
using System.ComponentModel;
using System.Windows;

namespace Ranorex.Controls.Wpf
{
    public static class DesingTimeHelper
    {
        public static bool InDesignTime
        {
            get { return DesignerProperties.GetIsInDesignMode(new DependencyObject()); }
        }
    }
}
