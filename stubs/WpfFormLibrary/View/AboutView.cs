// Stand-in for WpfFormLibrary's About window (not served): lists the view model's version entries.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace WpfFormLibrary.View
{
    public class AboutView : Window
    {
        public AboutView()
        {
            Title = "About";
            SizeToContent = SizeToContent.WidthAndHeight;
            var list = new ItemsControl();
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("VersionInfos"));
            Content = list;
        }
    }
}
